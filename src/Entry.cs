/*
 * Holds one name, position and value triple as mutable strings; the parameterless constructor sets
 * all three to empty strings rather than null.
 */
using System.Runtime.CompilerServices;

using UnityEngine;

public class Entry	{	
    public Entry() : this(string.Empty, string.Empty, string.Empty) {}
    public Entry(string name, string position, string value) {
        Name = name;
        Position = position;
        Value = value;
    }
    
    public string Name { get; set;}
    public string Position { get; set;}
    public string Value { get; set;}
}
