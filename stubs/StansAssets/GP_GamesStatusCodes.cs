// Stand-in for Stan's Assets Google Play (GP_GamesStatusCodes): the status of a Google Play Games
// request. The stand-in requests succeed.
public enum GP_GamesStatusCodes
{
	STATUS_OK = 0
}
