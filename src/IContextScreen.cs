/// <summary>
/// A screen opened from several others; _FromScreen is where it goes back to.
/// </summary>
public interface IContextScreen
{
	CBaseScreen _FromScreen { get; set; }
}
