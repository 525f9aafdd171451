/*
 * VillagerXml holds one villager's prefab name and transform for XML serialisation, and
 * VillagersXml wraps a list of them in a "Villagers" element.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;

using UnityEngine;


public class VillagerXml
{



    public string prefabName;

    public Vector3 position;
    public Vector3 scale;
    public Quaternion rotation;


    public GameObject Create(Transform parent = null)
    {
        

        // Loads the prefab by name from Resources and spawns it at the origin with identity
        // rotation. The stored position, scale and rotation are not applied in this method.
        GameObject villager = UnityEngine.Object.Instantiate(Resources.Load(this.prefabName), Vector3.zero, Quaternion.identity) as GameObject;
        if (parent != null)
        {
            villager.transform.SetParent(parent);
        }

        return villager;
    }
}

public class VillagersXml
{
    [XmlArray("Villagers")]
    public List<VillagerXml> villagers = new List<VillagerXml>();
}
