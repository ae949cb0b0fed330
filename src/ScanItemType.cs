/// <summary>
/// Scan item types: Note, Warning, Task.
/// </summary>
public enum ScanItemType
{
	Note,
	Warning,
	Task
}
