/// <summary>
/// Base for the classes Core finds and instantiates; Update runs on each tick while Active is true.
/// </summary>
public class CoreScript
{
	public bool Active { get; set; }

	public virtual void Update(float dt)
	{
	}
}
