/*
 * An empty BaseView subclass whose constructor adds nothing.
 */
using UnityEngine;

public class GuildFightView : BaseView
{
    public GuildFightView()
    {
    }
}
