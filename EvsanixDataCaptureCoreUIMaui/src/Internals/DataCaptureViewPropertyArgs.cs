/*
 * Bundles a property name and an optional value into one object, because a handler command takes a
 * single argument.
 */
using System;

namespace Evsanix.DataCapture.Core.UI.Maui.Internals;

internal class DataCaptureViewPropertyArgs
{
    public String Name { get; }
    public Object? Value { get; }
    public DataCaptureViewPropertyArgs(String name, Object? value) {
        this.Name = name;
        this.Value = value;
    }
}
