/// <summary>
/// Contract for popups that any caller can dismiss through one Close call.
/// </summary>
public interface IBasePopup 
{
	void Close();
}
