/*
 * Class attribute, inherited by subclasses, carrying an optional name that is empty when omitted.
 */
using System;
  
// Create a new attribute type.
[AttributeUsage( AttributeTargets.Class, Inherited = true )]
public class PrefabAttribute : Attribute
{
	private string _name;

	public PrefabAttribute() 								{ _name = string.Empty; }
	/// <summary>
	/// Keeps the given name unchanged, including null.
	/// </summary>
	public PrefabAttribute( string name ) 					{ _name = name;			}
	public string Name										{ get { return _name;	} }
}
