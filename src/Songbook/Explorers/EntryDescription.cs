/*
 * A list item that pairs a display name with an EntryType; ToString returns the name, so lists
 * show it.
 */
using SongBook.OwnerDrawnControls;
namespace SongBook.Explorers
{
	public class EntryDescription : ListItem
	{
		public EntryType type;

		public string Name = "";

		public EntryDescription()
		{
		}

		public EntryDescription(string Name, EntryType type)
		{
			this.Name = Name;
			this.type = type;
		}

		public override string ToString()
		{
			return this.Name;
		}
	}
}
