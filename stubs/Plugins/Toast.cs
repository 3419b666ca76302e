// Stand-in for the Toast plug-in: a toast is printed.
using System;

public static class Toast
{
    public enum Position { BottomCenter }

    public static void MakeText(string text, Position position)
    {
        Console.WriteLine("Toast: " + text);
    }
}
