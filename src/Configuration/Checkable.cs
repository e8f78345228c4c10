/*
 * Counts nested check-outs of a settings object and calls the subclass's Save only when the
 * outermost check-in or revert brings the count back to zero after at least one check-in. The
 * CheckedOut, Reverted and CheckedIn events let bound properties snapshot and restore their
 * values, and Edit wraps a check-out and its check-in in a using block.
 */
using System;

namespace TeachMe.Application.Configuration {

	public abstract class Checkable
	{

		#region Fields

		private int _checkOutCounter = 0;

		private bool _saveIsNeeded;

		#endregion

		#region Events

		public event EventHandler<EventArgs> CheckedOut;

		public event EventHandler<EventArgs> Reverted;

		public event EventHandler<EventArgs> CheckedIn;

		#endregion

		#region Checking Out

		public void CheckOut()
		{
			_checkOutCounter++;
			Fire(CheckedOut);
		} // CheckOut


		/// <summary>
		/// Example: CheckOut, CheckOut, CheckIn leaves the count at 1 with a save pending; this
		/// Revert then drops it to 0 and still saves.
		/// </summary>
		public void Revert() {
			Fire(Reverted);
			_checkOutCounter--;
			if (_checkOutCounter == 0 && _saveIsNeeded) {
				_saveIsNeeded = false;
				Save();
			} // if
		} // Revert
		#endregion

		#region CheckIn

		/// <summary>
		/// Checks in first, so a sole check-out saves now, then checks out again, which fires
		/// CheckedOut and snapshots the values anew.
		/// </summary>
		public void CheckIn(bool leaveCheckedOut) {
			CheckIn();
			if (leaveCheckedOut) {
				CheckOut();
			} // if
		} // CheckIn

		public void CheckIn()
		{
			Fire(CheckedIn);
			_saveIsNeeded = true;
			if (_checkOutCounter == 0)
			{
				throw new InvalidOperationException();
			} // if
			_checkOutCounter--;
			if (_checkOutCounter == 0 && _saveIsNeeded) {
				_saveIsNeeded = false;
				Save();
			}
		} // CheckIn
		#endregion

		#region Methods

		protected abstract void Save();

		private void Fire(EventHandler<EventArgs> handler)
		{
			if (handler != null)
			{
				handler(this, EventArgs.Empty);
			} // if
		} // Fire

		#endregion

		#region Checking

		public bool IsCheckedOut()
		{
			return _checkOutCounter > 0;
		} // IsCheckedOut

		#endregion

		#region Editing by using

		public IDisposable Edit()
		{
			return new Editor(this);
		} // Edit

		private sealed class Editor : EasyDispose
		{
			private readonly Checkable _checkable;

			public Editor(Checkable checkable)
			{
				_checkable = checkable;
				_checkable.CheckOut();
			} // Editor

			protected override void Disposing()
			{
				_checkable.CheckIn();
			} // Disposing
		} // Editor

		#endregion

	} // Checkable

} // TeachMe
