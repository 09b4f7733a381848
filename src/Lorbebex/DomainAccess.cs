/*
 * Every member has an empty body or returns null, so getObject gives null for any class name, and
 * Dispose and the finalizer do nothing.
 */
using System;

namespace Lorbebex
{
    public class DomainAccess
    {
        ~DomainAccess()
        {
        }

        public virtual void Dispose()
        {
        }

        public static object getObject(string classStr)
        {
            return null;
        }

        private static Type getType(string classStr)
        {
            return null;
        }

        private static object loadObject(Type type)
        {
            return null;
        }
    }
}
