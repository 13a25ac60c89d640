/// <summary>
/// Three kinds of alert: normal, alert and error.
/// </summary>
public enum AlertType
{
	Normal,
	Alert,
	Error,
}
