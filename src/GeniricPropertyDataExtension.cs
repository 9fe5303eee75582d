/*
 * Reads a JSON object string into flat public fields describing a property: person, version, basic
 * and color types, tag, scene and lockDefault. Absent keys take defaults: empty strings, version 1
 * and lockDefault 0. The tag and scene values are kept as single strings, so a value such as
 * red,dressup is not split into parts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using TabTale;

/// <summary>
/// Generic property data.
/// </summary>
public class GeniricPropertyDataExtension
{
    //demo string {"person":"user","version":1,"basicType":"default","colorType":"A","tag":"red,dressup","scene":"cav1,cav2"}
    public string person;
    /// <summary>
    /// Set to 1 when the JSON has no version key, but left at 0 by the parameterless constructor or
    /// by null or empty input.
    /// </summary>
    public int version;
    
    public string basicType;
    public string colorType;

    public string tag;
    public string scene;

    /// <summary>
    /// Taken from the JSON only when the key is present; the int cast expects an integer JSON value
    /// there.
    /// </summary>
    public int lockDefault=0;
    
    public GeniricPropertyDataExtension() { 
    }
    public GeniricPropertyDataExtension(string pId)
    {
        // Null or empty input leaves every field at its initializer or type default.
        if (string.IsNullOrEmpty(pId))
        {
            return;
        }
        
        var data = JsonMapper.ToObject(pId);
        // Each read is guarded by a key check, so an absent key takes its default instead of being
        // indexed.
        person = ((IDictionary)data).Contains("person") ? data["person"].GetString() : string.Empty;
        version = ((IDictionary)data).Contains("version") ? (int)data["version"] : 1;
        basicType = ((IDictionary)data).Contains("basicType") ? data["basicType"].GetString() : string.Empty;
        colorType = ((IDictionary)data).Contains("colorType") ? data["colorType"].GetString() : string.Empty;
        tag = ((IDictionary)data).Contains("tag") ? data["tag"].GetString() : string.Empty;
        scene = ((IDictionary)data).Contains("scene") ? data["scene"].GetString() : string.Empty;
        lockDefault = ((IDictionary)data).Contains("lockDefault") ? (int)data["lockDefault"] : 0;
    }

    public object Clone()
    {
        var ex = new GeniricPropertyDataExtension
            { 
            person = this.person,
            version = this.version,
            basicType = this.basicType,
            colorType = this.colorType
        };
        return ex;
    }
    
    public override string ToString()
    {
        return string.Format("[ExtensionPropertyData: Id={0}, Type={1}]", "id", "type");
    }
}
