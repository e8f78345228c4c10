/*
 * Lets a control hand out its current value as an untyped object.
 */
namespace TeachMe.Application.Controls
{
    public interface IControlValueProvider
    {
        object GetValue();
    }
}
