/// <summary>
/// A name and amount pair, set only by the constructor and read-only outside the class.
/// </summary>
public class Reward
{
	public string Name { get; private set; }
	public int Amount { get; private set; }

	public Reward(string name, int amount)
	{
		Name = name;
		Amount = amount;
	}
}
