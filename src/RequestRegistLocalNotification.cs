using TabTale;
using TabTale.Zenmenia;

public class RequestRegistLocalNotification
{
	/// <summary>
	/// Has no body, so calling it has no effect.
	/// </summary>
	public static void RegistNotification()
	{
	}
}
