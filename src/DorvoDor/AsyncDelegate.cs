/*
 * Declares a delegate signature that takes a server name string and returns ThreadServerEventArgs.
 */
namespace DorvoDor
{
	public delegate ThreadServerEventArgs AsyncDelegate(string serverName);
}
