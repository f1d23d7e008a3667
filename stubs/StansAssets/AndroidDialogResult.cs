// Stand-in for Stan's Assets Android Native (AndroidDialogResult): the button that closed a native
// dialog. The stand-in dialogs always answer with their first button (YES / OK).
public enum AndroidDialogResult
{
	YES
}
