// Stand-in for Stan's Assets (SA.Common.Models.GPConnectionState): the Google Play connection state.
namespace SA.Common.Models
{
	public enum GPConnectionState
	{
		STATE_DISCONNECTED,
		STATE_CONNECTED
	}
}
