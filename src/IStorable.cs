/// <summary>
/// A part of the profile kept in the binary storage.
/// </summary>
public interface IStorable
{
	void Load();
	void Save();
	void Reset();
}
