public class CInvitableFriend
{
	public string Name { get; private set; }
	/// <summary>
	/// The id the friends list gives, which the invite request takes.
	/// </summary>
	public string InviteToken { get; private set; }

	public CInvitableFriend(string id, string name, string imageUrl, bool isSilhouette)
	{
		InviteToken = id;
		Name = name;
	}
}
