/*
 * Marks a method with an attribute that stores an optional display name and a ButtonMode. It can
 * be applied once per method and is inherited. If no name is given, Name stays null, and if no
 * mode is given, Mode is default(ButtonMode).
 */
using System;

[AttributeUsage(AttributeTargets.Method, Inherited = true, AllowMultiple = false)]
public sealed class ButtonAttribute : Attribute
{ 
    private string name = null;
    private ButtonMode mode;

    public ButtonAttribute()
    {

    }

    public ButtonAttribute(string name)
    {
        this.name = name;
    }

    public ButtonAttribute(string name, ButtonMode mode)
    {
        this.name = name;
        this.mode = mode;
    }

    public ButtonAttribute(ButtonMode mode)
    {
        this.mode = mode;
    }

    public string Name
    {
        get
        {
            return name;
        }
    }

    public ButtonMode Mode
    {
        get
        {
            return mode;
        }
    }
}
