/*
 * Record for one named identifier; a new one starts with an empty name, undefined type, and scope
 * and id zero.
 */
namespace BrasaTor
{
  public class Identifier
  {
    public string name;
    public int hash;
    public ID_TYPE type;
    public int scope;
    public int id;
    public Identifier()
    {
      name = "";
      type = ID_TYPE.ID_UNDEF;
      scope = 0;
      id = 0;
    }
  }
}
