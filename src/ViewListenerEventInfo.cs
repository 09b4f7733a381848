/*
 * Bundles an event source, an Enum event type and a handler as one record.
 */
using System;

internal struct ViewListenerEventInfo
{
    public IGameEvent target;
    public Enum type;
    public GameEventHandler handler;
}
