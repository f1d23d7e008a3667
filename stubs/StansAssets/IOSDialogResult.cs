// Stand-in for Stan's Assets iOS Native (IOSDialogResult): the button that closed a native dialog.
// The code was written against two plug-in versions that name the first button YES and RESULT_OK;
// both names are the same value here. The stand-in dialogs always answer with it.
public enum IOSDialogResult
{
	YES = 0,
	RESULT_OK = YES
}
