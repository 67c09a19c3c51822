using System;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

/// <summary>
/// The game tile container
/// </summary>
[Serializable]
public class GameTileContainer : ISerializable
{
    #region ISerializable

    // Constructor
    public GameTileContainer()
    {
    }

    // Special constructor
    public GameTileContainer(SerializationInfo info, StreamingContext ctxt)
        : this()
    {
        //Loop all fields and initialize them... note they need to be writable
        PropertyInfo[] properties = this.GetType().GetProperties();
        int len = properties.Length;
        for (int n = 0; n < len; n++) 
        {
            properties[n].SetValue(this, info.GetValue(properties[n].Name, properties[n].PropertyType), null);
        }
    }

    #endregion ISerializable

    #region PropertyMethods

    /// <summary>
    /// Gets or sets the level.
    /// </summary>
    /// <value>
    /// The level.
    /// </value>
    public string Level { get; set; }

    /// <summary>
    /// Gets or sets the world.
    /// </summary>
    /// <value>
    /// The world.
    /// </value>
    public string World { get; set; }

    /// <summary>
    /// Gets or sets the target time.
    /// </summary>
    /// <value>
    /// The target time.
    /// </value>
    public int TargetTime { get; set; }

    /// <summary>
    /// Gets or sets the target score.
    /// </summary>
    /// <value>
    /// The target score.
    /// </value>
    public int TargetScore { get; set; }

    /// <summary>
    /// Gets or sets the target attempts.
    /// </summary>
    /// <value>
    /// The target attempts.
    /// </value>
    public int TargetAttempts { get; set; }

    /// <summary>
    /// Gets or sets the game tiles.
    /// </summary>
    /// <value>
    /// The game tiles.
    /// </value>
    public GameTile[] GameTiles { get; set; }

    #endregion PropertyMethods

    #region Methods

    /// <summary>
    /// Initializes the game tile container.
    /// </summary>
    public void InitGameTileContainer()
    {
        // Only the five header fields get defaults here. GameTiles stays null.
        this.Level = "LEVEL NAME";
        this.World = "WORLD NAME";
        this.TargetScore = 1000;
        this.TargetAttempts = 1;
        this.TargetTime = 10;
    }

    /// <summary>
    /// Serializes the object instance to the path, replacing any existing file.
    /// </summary>
    /// <param name="objectInsatnce">The object insatnce.</param>
    /// <param name="pPath">The p path.</param>
    /// <returns>Always <c>true</c>.</returns>
    public static bool Serialize(GameTileContainer objectInsatnce, string pPath)
    {
        // Serializing into memory first means a failure is thrown before FileMode.Create truncates
        // an existing file.
        System.Runtime.Serialization.IFormatter formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
        MemoryStream memoryStream = new MemoryStream();
        formatter.Serialize(memoryStream, objectInsatnce);
        byte[] buff = memoryStream.ToArray();
        memoryStream.Close();

        using (FileStream fs = new FileStream(pPath, FileMode.Create))
        {
            //Ensure that the position is reset to the beginning before writing
            fs.Position = 0;
            fs.Write(buff, 0, buff.Length);
        }

        return true;
    }

    /// <summary>
    /// Deserializes the specified p path.
    /// </summary>
    /// <param name="pPath">The p path.</param>
    /// <returns></returns>
    public static GameTileContainer Deserialize(string pPath)
    {
        // Resources.Load returns null when no asset exists at the path, and loadFile.bytes then
        // throws NullReferenceException.
        var loadFile = Resources.Load<TextAsset>(pPath);
        MemoryStream memoryStream = new MemoryStream(loadFile.bytes);
        System.Runtime.Serialization.Formatters.Binary.BinaryFormatter BF =
            new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
        //Ensure that the position is reset to the beginning before deserialization
        memoryStream.Position = 0;
        GameTileContainer data = null;
        data = (GameTileContainer)BF.Deserialize(memoryStream);
        memoryStream.Close();
        return data;
    }

    public static GameTileContainer DeserializeExternal(string pPath)
    {
        using (FileStream fs = new FileStream(pPath, FileMode.Open))
        {
            //Returns actual result
            System.Runtime.Serialization.Formatters.Binary.BinaryFormatter BF =
                new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            // The binder is assigned before Deserialize, so every type named in the file passes
            // through BindToType. This includes the GameTile array and each GameTile in it.
            BF.Binder = new ExternalLevelBinder();
            //Ensure that the position is reset to the beginning before deserialization
            fs.Position = 0;
            return (GameTileContainer)BF.Deserialize(fs);
        }
    }

    /// <summary>
    /// Limits the types read from an external level file to game types and simple values.
    /// </summary>
    private sealed class ExternalLevelBinder : SerializationBinder
    {
        public override Type BindToType(string assemblyName, string typeName)
        {
            // Only the simple assembly name is compared; version and public key token are ignored.
            // Names other than this assembly and the one holding string leave type null, and the
            // check below rejects it.
            string simpleName = new AssemblyName(assemblyName).Name;
            Assembly own = typeof(GameTileContainer).Assembly;
            Assembly core = typeof(string).Assembly;
            Type type = null;
            if (simpleName == own.GetName().Name)
                type = own.GetType(typeName);
            else if (simpleName == core.GetName().Name)
                type = core.GetType(typeName);
            Type element = type;
            // Arrays are unwrapped to their element type, so GameTile[] is checked as GameTile and
            // int[][] as int.
            while (element != null && element.IsArray)
                element = element.GetElementType();
            // Permitted types are types from this assembly, primitives, enums, string, decimal,
            // DateTime and TimeSpan. Adding a property of any other type, such as a generic list,
            // makes every external file that contains it fail to load.
            if (element != null && (element.Assembly == own || element.IsPrimitive || element.IsEnum
                || element == typeof(string) || element == typeof(decimal)
                || element == typeof(DateTime) || element == typeof(TimeSpan)))
                return type;
            // Also reached when the type name is not found in the named assembly.
            throw new SerializationException("Type not permitted in level file: " + typeName);
        }
    }

    //Get the data to save
    public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        //Make it grab only writeable (set) fields. You don't want a crash because a field is read only and you tried to save it
        PropertyInfo[] properties = this.GetType().GetProperties();
        int len = properties.Length;
        for (int n = 0; n < len; n++)
        {
            // Saved by reflection, so the type of each new public property must also pass
            // ExternalLevelBinder for DeserializeExternal to read it back.
            info.AddValue(properties[n].Name, properties[n].GetValue(this, null));
        }
    }

    #endregion Methods
}
