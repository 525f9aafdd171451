using System.Linq;
using UnityEngine;
/// <summary>
/// Preference Xml intermediate holds the description of the preference to be stored on disk.
/// </summary>
public class PreferenceXml
{
  public string name;
  public bool active;
  public float volume;
  
  public PreferenceXml() {}
}

/// <summary>
/// Preference holds the description of a preference in game.
/// It declares the minimum datapoints that will be exposed from this object to the rest of the game.
/// </summary>
public class Preference : IXmlStorable <PreferenceXml>
{
  /// <summary>
  /// Names of Preferences that will be stored/loaded from disk.
  /// </summary>
  public static readonly string soundVolumeName = "soundVolume";
  public static readonly string musicVolumeName = "musicVolume";
  public static readonly string languageName = "currentLanguage";
  
  /// <summary>
  /// Name of Preference.
  /// </summary>
  public string Name { get; private set; }
  
  /// <summary>
  /// The volume of sound preference (only valid for them).
  /// </summary>
  public float Volume { get; set; }
  
  /// <summary>
  /// If the Preference is currently being used.
  /// </summary>
  public bool Active { get; set; }
  
  public Preference () {}
  
  public Preference (string name, float volume, bool active)
  {
    this.Name = name;
    this.Volume = volume;
    this.Active = active;
  }
  
  public Preference (PreferenceXml intermediate)
  {
    this.Name = intermediate.name;
    this.Volume = intermediate.volume;
    this.Active = intermediate.active;
  }
  
  /// <summary>
  /// Load the Preference description from the passed Xml intermediate.
  /// </summary>
  /// <param name='xml'>
  /// Xml intermediate with data to initialize Preference.
  /// </param>
  public void Load(PreferenceXml xml)
  {
    this.Name = xml.name;
    this.Active = xml.active;
    this.Volume = xml.volume;
  }
  
  /// <summary>
  /// Save the instance of the Preference.
  /// </summary>
  /// <param name='xml'>
  /// Xml intermediate for preference we are currently working on. 
  /// Default is NULL.
  /// </param>
  /// <returns>
  /// The xml intermediate with persisted Preference data.
  /// </returns>
  public virtual PreferenceXml Save (PreferenceXml xml = null)
  {
    if (xml == null)
    {
      xml = new PreferenceXml();
    }
    xml.name = this.Name;
    xml.volume = this.Volume;
    xml.active = this.Active;
    return xml;
  }
}
