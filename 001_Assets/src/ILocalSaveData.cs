/// <summary>
/// A part of the local save data that packs itself into T (ArrayList or Hashtable) and back.
/// </summary>
public interface ILocalSaveData<T>
{
	T Pack();
	void Unpack(T data);
}
