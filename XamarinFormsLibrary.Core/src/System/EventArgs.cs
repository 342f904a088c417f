/*
 * Event arguments that carry one typed value, built either by the constructor or by the static
 * Create shortcut.
 */
using System;

namespace System
{

    public class EventArgs<T> : EventArgs
    {
        public T Value { get; set; }

        public EventArgs(T value)
        {
            Value= value;
        }

        public static EventArgs<T> Create(T val)
        {
            return new EventArgs<T>(val);
        }
    }
}
