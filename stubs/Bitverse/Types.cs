// Stands in for the Bitverse Unity GUI library's value types, event arguments and delegates
// (namespace Bitverse.Unity.Gui; the controls themselves are in the global namespace, see Controls.cs).
using System;
using UnityEngine;

namespace Bitverse.Unity.Gui
{
    public struct Point
    {
        public float X, Y;
        public Point(float x, float y) { X = x; Y = y; }
    }

    public struct Size
    {
        public float Width, Height;
        public Size(float width, float height) { Width = width; Height = height; }
    }

    [Flags]
    public enum AnchorStyles { None = 0, Top = 1, Bottom = 2, Left = 4, Right = 8 }

    public class MouseEventArgs : EventArgs { }
    public class MouseDragEventArgs : EventArgs { }
    public class ValueChangedEventArgs : EventArgs { }

    public delegate void MouseClickEventHandler(object sender, MouseEventArgs e);
    public delegate void MouseDoubleClickEventHandler(object sender, MouseEventArgs e);
    public delegate void MouseDownEventHandler(object sender, MouseEventArgs e);
    public delegate void MouseUpEventHandler(object sender, MouseEventArgs e);
    public delegate void MouseDragEventHandler(object sender, MouseDragEventArgs e);
    public delegate void MouseEnterEventHandler(object sender, Vector2 mousePosition);
    public delegate void MouseExitEventHandler(object sender, Vector2 mousePosition);
    public delegate void MouseMoveEventHandler(object sender, Vector2 mousePosition);
    public delegate void ValueChangedEventHandler(object sender, ValueChangedEventArgs e);
    public delegate void AfterDrawEventHandler(Matrix4x4 matrix);
}
