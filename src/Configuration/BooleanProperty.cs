/*
 * Boolean setting tied to a Checkable parent.
 */
namespace TeachMe.Application.Configuration {

	public class BooleanProperty : Property<bool>
	{

		#region Methods

		/// <summary>
		/// Toggles rather than restores, and goes through Value, so Timestamp updates and Changed
		/// fires.
		/// </summary>
		public void Revert()
		{
			Value = !Value;
		} // Revert

		#endregion

		#region Constructors

		public BooleanProperty() { } // BooleanProperty

		public BooleanProperty(Checkable parent, bool defaultValue)
			: base(parent, defaultValue) { } // BooleanProperty

		#endregion

	} // BooleanProperty

} // TeachMe
