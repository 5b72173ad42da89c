/// <summary>
/// Called with a slot's index when its AccoutreWidget is tapped.
/// </summary>
public delegate void AccoutreWidgetClick(int idx);
