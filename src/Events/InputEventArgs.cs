/*
 * Carries one typed input value to event handlers, with a helper that raises the event.
 */
using System;

namespace TeachMe.Application.Events
{
    public class InputEventArgs<T> : EventArgs
    {
        public T Input { get; set; }

        public static void Fire(object sender, EventHandler<InputEventArgs<T>> handler, T input)
        {
            var eventArgs = new InputEventArgs<T> {Input = input};
            // Invokes the handler directly, so callers must pass a non-null handler.
            handler(sender, eventArgs);
        }
    }
}
