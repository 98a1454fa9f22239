/// <summary>
/// Up is 0 and so the default; Down is 1.
/// </summary>
public enum StoryDialogPos
{
	Up,
	Down
}
