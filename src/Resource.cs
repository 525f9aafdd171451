/*
 * A game resource is a name and an integer amount. The static name strings serve as keys for
 * looking resources up, and ResourceXml is the serialized form used by Load and Save.
 */
using System;

[Serializable]
public class ResourceXml
{
    public string name;
    public int amount;
}

public class Resource : IXmlStorable<ResourceXml>
{
    public static readonly string xpName = "XP";
    public static readonly string levelName = "Level";

    public static readonly string populationName = "Population";

    public static readonly string miraclePowerName = "MiraclePower";
    public static readonly string cloudPowerName = "CloudPower";


    public static readonly string wheatName = "Wheat";
    public static readonly string woodName = "Wood";
    public static readonly string stoneName = "Stone";
    public static readonly string limestoneName = "Limestone";
    public static readonly string obsidianName = "Obsidian";


    public Resource()
    {
    }

    /// <summary>
    /// Copy constructor. ResourceManager uses it to take a snapshot of a resource before changing
    /// it.
    /// </summary>
    public Resource(Resource other)
    {
        this.Name = other.Name;
        this.Amount = other.Amount;
    }

    public Resource(ResourceXml intermediate)
    {
        Load(intermediate);
    }

    public string Name { get; set; }
    public int Amount { get; set; }

    public virtual void Load(ResourceXml intermediate)
    {
        Name = intermediate.name;
        Amount = intermediate.amount;
    }

    /// <summary>
    /// Fills the given xml object if one is passed, otherwise creates a new one.
    /// </summary>
    public virtual ResourceXml Save(ResourceXml xml = null)
    {
        if (xml == null)
        {
            xml = new ResourceXml();
        }

        xml.name = Name;
        xml.amount = Amount;

        return xml;
    }

    /// <summary>
    /// The hash depends only on the name, and Equals is not overridden, so equality stays by
    /// reference.
    /// </summary>
    public override int GetHashCode()
    {
        return Name.GetHashCode();
    }
}
