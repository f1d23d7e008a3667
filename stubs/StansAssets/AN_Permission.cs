// Stand-in for Stan's Assets Android Native (AN_Permission): the Android permissions the code asks
// about.
public enum AN_Permission
{
	UNDEFINED,
	READ_EXTERNAL_STORAGE,
	WRITE_EXTERNAL_STORAGE
}
