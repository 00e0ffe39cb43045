/*
 * Attribute that takes a delegate type for marking native callback methods; the constructor
 * ignores the type and stores nothing.
 */
using System;

public sealed class MonoPInvokeCallbackAttribute : Attribute
{
    public MonoPInvokeCallbackAttribute(Type type)
    {
    }
}
