/// <summary>
/// Declares a single OnResize callback that implementers use to react to a resize.
/// </summary>
public interface IFUICameraListener
{
	void OnResize();
}
