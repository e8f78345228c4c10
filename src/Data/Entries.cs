/*
 * Holds a named dictionary: its fixed id, editable name and description, its From and To texts,
 * and its entries keyed by integer. Count follows the live entry map.
 */
using System;
using System.Collections.Generic;
using TeachMe.Application.Properties;

namespace TeachMe.Application.Data
{
  public class Entries
  {
    private readonly Guid _id;
    private string _name;
    private string _description;
    private string _from;
    private string _to;
    private readonly Dictionary<int, Entry> _items = new Dictionary<int, Entry>();

    public Entries(Guid id, string name, string description, 
      string from, string to)
    {
      _id = id;
      _name = name;
      _description = description;
      _from = from;
      _to = to;
    }

    public bool OneWay
    {
      get
      {
        // Trimmed, case-insensitive match: From "en " and To "EN" compare equal, so OneWay is
        // true. A null From or To throws here.
        return String.Compare(_from.Trim(), _to.Trim(), true)==0;
      }
    }

    public static int Version
    {
      get { return 1;  }
    }

    public string Name
    {
      get { return _name; }
      set { _name = value; }
    }

    public string Description
    {
      get { return _description; }
      set { _description = value; }
    }

    public string From
    {
      get { return _from; }
      set { _from = value; }
    }

    public string To
    {
      get { return _to; }
      set { _to = value; }
    }

    public Guid Id
    {
      get { return _id; }
    }

    public int Count
    {
      get { return Items.Count; }
    }

    /// <summary>
    /// Returns the map instance itself, so entries added or removed through it stay in this object.
    /// </summary>
    public Dictionary<int, Entry> Items
    {
      get
      {
        return _items;
      }
    }

    public override string ToString()
    {
      // A null or empty description falls back to the name-only format resource.
      if (!string.IsNullOrEmpty(Description))
      {
        return string.Format(Resources.DictionaryNameWithDescription, Name, Description); 
      }
      return string.Format(Resources.DictionaryName, Name);
    }
  }
}
