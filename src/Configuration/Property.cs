/*
 * Wraps one setting value, serialized as element text through XmlItem, and ties it to a Checkable
 * parent: the parent's check-out snapshots the value, and its revert restores it and raises
 * Changed.
 */
using System;
using System.Xml.Serialization;

namespace TeachMe.Application.Configuration {

	public class Property<T> : IProperty
	{
		#region Events

		public event EventHandler<EventArgs> Changed;

		#endregion

		#region Fields

		private T _oldValue;
		private T _value;
		private Checkable _parent;

		#endregion

		#region Properties

		[XmlText]
		public T XmlItem {
			get {
				return _value;
			} // get
			set {
				_value = value;
			} // set
		} // XmlItem

		/// <summary>
		/// Unlike XmlItem, setting through Value stamps Timestamp with DateTime.Now.ToBinary() and
		/// raises Changed.
		/// </summary>
		[XmlIgnore]
		public T Value {
			get {
				return _value;
			} // get
			set {
				_value = value;
				Timestamp = DateTime.Now.ToBinary();
				FireChanged();
			} // set
		} // Value

		[XmlIgnore]
		public long Timestamp {
			get;
			set;
		} // Timestamp
		#endregion

		#region Registration

		private void Register()
		{
			// Each check-out overwrites the snapshot, so with nested check-outs a revert restores
			// the value from the latest one; Timestamp is not restored.
			_parent.CheckedOut += (e, m) => _oldValue = _value;
			_parent.Reverted += (e, m) =>
			                    	{
			                    		_value = _oldValue;
															FireChanged();
			                    	};
		} // Register


		/// <summary>
		/// For instances made by the parameterless constructor; the handlers are added once per
		/// parent.
		/// </summary>
		public void SetParent(Checkable parent)
		{
			if (_parent == parent)
				return;
			_parent = parent;
			Register();
		} // SetParent

		#endregion

		#region Constructors

		public Property(Checkable parent, T defaultValue)
		{
			_value = defaultValue;
			_parent = parent;
			Register();
		} // Property

		/// <summary>
		/// The value starts at default(T).
		/// </summary>
		public Property(Checkable parent)
		{
			_parent = parent;
			Register();
		} // Property

		/// <summary>
		/// Leaves the property without a parent; SetParent must be called before check-outs affect
		/// the value.
		/// </summary>
		protected Property() { } // Property

		#endregion

		private void FireChanged()
		{
			if (Changed != null)
			{
				Changed(this, EventArgs.Empty);
			} // if
		} // FireChanged

	} // Property
} // TeachMe
