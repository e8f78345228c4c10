/*
 * Holds one dictionary's per-user settings for XML serialization. The path is kept in persistent
 * form and written as the Path element through XmlPath, while callers use Path, which converts
 * through PathsProvider on each read and write.
 */
using System.Xml.Serialization;
using TeachMe.Application.Data;

namespace TeachMe.Application.Configuration
{
	public class DictionaryUserData
	{
    private string _path;
    private Priority _priority;

    [XmlElement(ElementName = "Path")]
    public string XmlPath
    {
      get { return _path; }
      set { _path = value; }
    }

    [XmlIgnore]
    public string Path
    {
      get { return PathsProvider.MakeTransient(_path); }
      set { _path = PathsProvider.MakePersistent(value); }
    }

	  public bool Enabled
    {
      get; 
      set; }

    public EntryTextDirection EntryTextDirection
    {
      get; 
      set;
    }

    public Priority Priority
    {
      get
      {
        return _priority;
      }
      set
      {  
        // Unknown is stored as Low, so the getter never returns Unknown.
        if(value == Priority.Unknown)
        {
          _priority = Priority.Low;
        }
        else
        {
          _priority = value;
        }
      }
    }
  }
}
