using System;

namespace DorvoDor
{
	/// <summary>
	/// What an AsyncDelegate call returns for a server. It carries nothing yet.
	/// </summary>
	public class ThreadServerEventArgs : EventArgs
	{
	}
}
