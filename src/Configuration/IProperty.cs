namespace TeachMe.Application.Configuration
{
    /// <summary>
    /// Lets a deserialized property be attached to the settings it belongs to again.
    /// </summary>
    public interface IProperty
    {
        void SetParent(Checkable parent);
    }
}
