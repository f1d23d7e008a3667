// Stand-in for Stan's Assets Android Native (AndroidDialogTheme): the look of a native dialog.
public enum AndroidDialogTheme
{
	Holo
}
