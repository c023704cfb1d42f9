/*
 * Declares saveable documents with a path, existence, dirty and read-only state and a dirty-change
 * event, plus text documents, a description contract and two build configurations.
 */
using System;

namespace VL.Core.Model
{
	public interface IDocument : IIDItem
	{
		string FullPath { get; }

		bool Exists { get; }

		bool IsDirty { get; }
		
		bool IsReadOnly { get; set; }

		void Save();
		
		void SaveTo(string path);
		
		void SaveAs(string path);
		
		event EventHandler DirtyStateChanged;
	}
	
	public interface IDescripted
	{
		string Description { get; }
	}
	
	public interface ITextDocument : IDocument
	{
		string TextContent { get; set;}
	}
	
	public enum BuildConfiguration { Release, Debug };
}
