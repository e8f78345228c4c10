/*
 * Holds the point where a drag's press happened and the cursor's current point.
 */
using System;
using System.Drawing;

namespace TeachMe.Application.Events
{
	public class MovingEventArgs : EventArgs
	{
		public Point StartLocation { get; set; }
		public Point CurrentLocation { get; set; }
	}
}
