namespace Lorrorio.Core.Utility{
	/// <summary>
	/// Describes a pair of surrounding strings, such as quotes, that can be added to or stripped
	/// from a value.
	/// </summary>
	public interface IEnclosers {
		///<summary>
		///The left (i.e. before value) characters
		///</summary>
		string Left { get; set; }
		
		///<summary>
		///The right (i.e. after value) characters
		///</summary>
		string Right { get; set; }
		
		///<summary>
		///Returns whether or not Left and Right are present in value.
		///</summary>
		bool IsEnclosed( object value );
		
		///<summary>
		///Returns value enclosed (if it was not already).
		///</summary>
		string Enclose( object value );
		
		///<summary>
		///Returns value stripped of any enclosing characters.
		///</summary>
		string UnEnclose( object value );
	}
}
