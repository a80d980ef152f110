/*
 * Lets static methods be tagged as native callbacks; the constructor discards the type it is
 * given.
 */
using System;

public sealed class MonoPInvokeCallbackAttribute : Attribute {
    public MonoPInvokeCallbackAttribute (Type type) {}
}
