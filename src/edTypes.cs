/// <summary>
/// Five values numbered 0 to 4; an unset field defaults to amazing, not nothing.
/// </summary>
public enum edTypes
{
	amazing,
	shitcunt,
	fucker,
	dogdicker,
	nothing
}
