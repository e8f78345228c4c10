/*
 * Carries a typed input to handlers and returns the output they set. The event works like a
 * request-response call.
 */
using System;

namespace TeachMe.Application.Events
{
    public class InputOutputEventArgs<T, TY> : EventArgs
    {
        public T Input { get; set; }
        public TY Output { get; set; }

        public static TY Fire(object sender, EventHandler<InputOutputEventArgs<T, TY>> handler, T input)
        {
            var eventArgs = new InputOutputEventArgs<T, TY> { Input = input };
            handler(sender, eventArgs);

            // If no handler sets Output, the result is TY's default value.
            return eventArgs.Output;
        }
    }
}
