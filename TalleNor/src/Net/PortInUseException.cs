/*
 * Exception for a port already taken by a listener; only the wrapping constructor sets a fixed
 * message and an inner exception.
 */
using System;

namespace TalleNor.Net
{
	#region PortInUseException
	public class PortInUseException : Exception
	{
		#region public access
		#region constructor
		public PortInUseException() { }
		public PortInUseException(Exception InnerException) : 
			base("Port already use. Only one listener can use a port at a time.", InnerException){}
		#endregion
		#endregion
    }	
	#endregion
}
