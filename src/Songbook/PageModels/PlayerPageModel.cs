using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using FreshMvvm;
using Xamarin.Forms;
using Songbook.Models;
using Songbook.Services;
using Acr.UserDialogs;
using Xamarin.Essentials;

namespace Songbook.PageModels
{
    /// <summary>
    /// Page model for the player screen: it loads the catalogue once, then shows the songs of one
    /// player at a time, with search, a cycling sort and popups for playlists, reports and player
    /// choice.
    /// </summary>
    public class PlayerPageModel : FreshBasePageModel
	{
		private readonly ISongbookRepository _songbookRepository;
		private readonly IUserDialogs _userDialogs;
		private ObservableCollection<Song> _songs;
		private Song _selectedSong;
		private Player _player;
		private bool _isToolbarVisible;
		private bool _isPlaylistEnabled;
		private bool _isSorted;
		private bool _isLabelVisible;
		private string _sortBy;
		private string _searchString;
		private ICommand _sortCommand;
		private ICommand _changePlayerCommand;
		private ICommand _searchCommand;
		private ICommand _addToPlaylistCommand;
		private ICommand _selectPlaylistCommand;
		private ICommand _reportSongCommand;
		private ICommand _hideLabelCommand;

        public PlayerPageModel(ISongbookRepository songbookRepository, IUserDialogs userDialogs)
		{
			_songbookRepository = songbookRepository;
			_userDialogs = userDialogs;

			// The player popup sends this message. A new player reloads that player's songs.
			// Picking the same player again only re-sorts the list that is already loaded; the
			// popup makes new Player objects, so players are told apart by their code.
			MessagingCenter.Subscribe<Player>(this, "PlayerSelected", async (player) =>
			{
				if (player.PlayerCode != Player?.PlayerCode)
				{
					_userDialogs.ShowLoading("Loading " + player.Name);
					try
					{                        
                        Player = player;						
						IsPlaylistEnabled = true;
						IsToolbarVisible = true;
						await LoadSongs();
					}
					finally
					{
						_userDialogs.HideLoading();
					}
				}
				else
				{
					// IsSorted makes Sort re-apply the current order instead of advancing it. Sort
					// sets it back to false, and so does this when an empty list left it set.
					IsSorted = true;
					await Sort(SortBy);
					IsSorted = false;
				}
			});	
		}

        
        /// <summary>
        /// The catalogue must load before any player songs are requested. The commands are created
        /// here rather than in the constructor, so they exist only after Init runs.
        /// </summary>
        public override async void Init(object initData)
		{
			base.Init(initData);

			_userDialogs.ShowLoading("Loading Songbook");						
				
			try
			{
                // This placeholder player gives the page a title before a real player is chosen.
                Player = new Player() { Name = "QUARINIX Digital Songbook" };

                await Task.Run(() => 
				{
					// Load data from SQLite DB
					return _songbookRepository.LoadSongs(); 
				});

				// Playlist and toolbar controls stay off until a player with songs is set.
				IsToolbarVisible = false;
				IsPlaylistEnabled = false;
				IsSorted = false;
				IsLabelVisible = true;
				// The first sort tap sorts by title.
				SortBy = SortItem.Title.ToString();
				
				// Set commands
				SearchCommand = new Command<string>(async x => await Search(x));
				SortCommand = new Command<string>(async x => await Sort(x));
				ChangePlayerCommand = new Command(async () => await ChangePlayer());
				AddToPlaylistCommand = new Command<Song>(async x => await AddToPlaylist(x));
				SelectPlaylistCommand = new Command(async () => await SelectPlaylist());
				ReportSongCommand = new Command<Song>(async x => await ReportSong(x));
				HideLabelCommand = new Command(HideLabel);

				// Load default player if preference is set.  If not, prompt user to select a player
				var defaultPlayer = Preferences.Get("DefaultPlayer", "none");
				// "none" is the marker for no saved default player. In that case the user is asked
				// to choose one, and the songs load through the PlayerSelected message.
				if (defaultPlayer == "none")
				{    	
					// Show dialog						
					await CoreMethods.PushPopupPageModel<SelectPlayerPopupPageModel>();		                            
				}
				else
				{
					Player = _songbookRepository.LoadPlayers().FirstOrDefault(x => x.PlayerCode == defaultPlayer);					
					IsPlaylistEnabled = true;
					IsToolbarVisible = true;
					await LoadSongs();
				}
			}
			finally
			{
				_userDialogs.HideLoading();
			}
		}				

		public ObservableCollection<Song> Songs
		{
			// A backing list is created when first read, so Count and LINQ calls never see null.
			get => _songs ?? (_songs = new ObservableCollection<Song>());
			set
			{
				if (Equals(Songs, value)) return;
				_songs = value;
				RaisePropertyChanged();
			}
		}

		public Song SelectedSong
		{
			get => _selectedSong;
			set
			{
				if (Equals(_selectedSong, value)) return;
				_selectedSong = value;
				RaisePropertyChanged();
			}
		}

		public Player Player
		{
			get => _player;
			set
			{
				if (Equals(_player, value)) return;
				_player = value;
				RaisePropertyChanged();
			}
		}

		public bool IsToolbarVisible
		{
			get => _isToolbarVisible;
			set
			{
				if (_isToolbarVisible == value) return;
				_isToolbarVisible = value;
				RaisePropertyChanged();
			}
		}

		public bool IsPlaylistEnabled
		{
			get => _isPlaylistEnabled;
			set
			{
				if (_isPlaylistEnabled == value) return;
				_isPlaylistEnabled = value;
				RaisePropertyChanged();
			}
		}

		public bool IsSorted
		{
			get => _isSorted;
			set
			{
				if (_isSorted == value) return;
				_isSorted = value;
				RaisePropertyChanged();
			}
		}

		public bool IsLabelVisible
		{
			get => _isLabelVisible;
			set
			{
				if (_isLabelVisible == value) return;
				_isLabelVisible = value;
				RaisePropertyChanged();
			}
		}

		public string SortBy
		{
			get => _sortBy;
			set
			{
				if (string.Equals(_sortBy, value, StringComparison.Ordinal)) return;
				_sortBy = value;
				RaisePropertyChanged();
			}

		}

		public string SearchString
		{
			get => _searchString;
			set
			{
				if (string.Equals(_searchString, value, StringComparison.Ordinal)) return;
				_searchString = value;
				RaisePropertyChanged();
			}
		}

		public ICommand SortCommand
		{
			get => _sortCommand;
			set
			{
				if (Equals(_sortCommand, value)) return;
				_sortCommand = value;
				RaisePropertyChanged();
			}
		}

		public ICommand ChangePlayerCommand
		{
			get => _changePlayerCommand;
			set
			{
				if (Equals(_changePlayerCommand, value)) return;
				_changePlayerCommand = value;
				RaisePropertyChanged();
			}
		}

		public ICommand SearchCommand
		{
			get => _searchCommand;
			set
			{
				if (Equals(_searchCommand, value)) return;
				_searchCommand = value;
				RaisePropertyChanged();
			}
		}

		public ICommand AddToPlaylistCommand
		{
			get => _addToPlaylistCommand;
			set
			{
				if (Equals(_addToPlaylistCommand, value)) return;
				_addToPlaylistCommand = value;
				RaisePropertyChanged();
			}
		}

		public ICommand SelectPlaylistCommand
		{
			get => _selectPlaylistCommand;
			set
			{
				if (Equals(_selectPlaylistCommand, value)) return;
				_selectPlaylistCommand = value;
				RaisePropertyChanged();
			}
		}

		public ICommand ReportSongCommand
		{
			get => _reportSongCommand;
			set
			{
				if (Equals(_reportSongCommand, value)) return;
				_reportSongCommand = value;
				RaisePropertyChanged();
			}
		}

		public ICommand HideLabelCommand
		{
			get => _hideLabelCommand;
			set
			{
				if (Equals(_hideLabelCommand, value)) return;
				_hideLabelCommand = value;
				RaisePropertyChanged();
			}
		}


        /// <summary>
        /// This runs off the UI thread. Setting Songs raises a change notification, and the bound
        /// list then takes the whole new collection.
        /// </summary>
        private async Task LoadSongs ()
        {            
            await Task.Run(() => 
			{
				Songs = _songbookRepository.LoadPlayerSongs(Player);
			});
        }

        /// <summary>
        /// An empty or null search restores the full player list. Otherwise the match is
        /// case-insensitive and looks for the text anywhere in the title or artist.
        /// </summary>
        private async Task Search (string searchString)
		{
			SearchString = searchString;			

			if(string.IsNullOrEmpty(SearchString))
			{
				await LoadSongs();				
			}
			else
			{
				await Task.Run(() => 
				{
					// Retrieve both title and artist words
					var loadedSongs = _songbookRepository.LoadPlayerSongs(Player)
											.Where(x => x.Title.ToLower().Contains(SearchString.ToLower()) || x.Artist.ToLower().Contains(SearchString.ToLower()))
											.ToList();

					// Populate the observable collection with the song data
          			Songs = new ObservableCollection<Song>(loadedSongs);
				});
			}
		}

		/// <summary>
		/// Sorting does nothing on an empty list, and SortBy stays as it is. When IsSorted is set,
		/// the songs are reloaded from the repository so the current order is re-applied to fresh
		/// data. Otherwise the songs already on screen are reordered.
		/// </summary>
		private async Task Sort (string sortby)
		{
			await Task.Run(() => 
			{
				// Check whether the songlist is populated before sorting
				if (Songs.Count > 0) 
				{
					// Initialise variable
					var loadedSongs = new List<Song>();

					// Set sort key value
					Enum.TryParse(sortby, out SortItem sortKeyNew);

					// Check if IsSorted is true and no search operation has been executed			
					if (IsSorted && string.IsNullOrEmpty(SearchString))
					{
					// Get all the songs from the player file					
						switch(sortKeyNew)							
						{
							// In this branch the case names the stored SortBy, so Title means the
							// list was last sorted by SongID. That order is re-applied to the
							// reloaded songs and SortBy is kept as it is.
							case SortItem.Title:
							// Retrieve song list, and sort by SongID				
								loadedSongs = _songbookRepository.LoadPlayerSongs(Player)
												.OrderBy(x => Convert.ToInt32(x.SongID))
												.ToList();
								
								// Update sortKeyNew value
								sortKeyNew = SortItem.Title;
								break;
							
							// Stored Artist means the last sort was by title, so title order is
							// re-applied.
							case SortItem.Artist:
							// Retrieve song list, and first sort by title, then sort by title length				
								loadedSongs = _songbookRepository.LoadPlayerSongs(Player)
												.OrderBy(x => x.Title)
												.ThenBy(x => x.Title.Length)
												.ToList();
									
								// Update sortKeyNew value
								sortKeyNew = SortItem.Artist;
								break;

							// Stored SongID means the last sort was by artist, so artist order is
							// re-applied.
							case SortItem.SongID:
							// Retrieve song list, and sort by artist
								loadedSongs = _songbookRepository.LoadPlayerSongs(Player)
												.OrderBy(x => x.Artist)
												.ToList();

								// Update sortKeyNew value
								sortKeyNew = SortItem.SongID;
								break;
						}
					}
					// Check if sorting applies to filtered songs
					else if(IsSorted && !string.IsNullOrEmpty(SearchString))
					{
						switch(sortKeyNew)							
						{
							// Same mapping as above, but only songs whose title or artist contains
							// the search text are kept, as Search keeps them.
							case SortItem.Title:
							// Retrieve song list, and sort by SongID				
								loadedSongs = _songbookRepository.LoadPlayerSongs(Player)
												.Where(x => x.Title.ToLower().Contains(SearchString.ToLower()) || x.Artist.ToLower().Contains(SearchString.ToLower()))
												.OrderBy(x => Convert.ToInt32(x.SongID))
												.ToList();
								
								// Update sortKeyNew value
								sortKeyNew = SortItem.Title;
								break;
							
							case SortItem.Artist:
							// Retrieve song list, and first sort by title, then sort by title length				
								loadedSongs = _songbookRepository.LoadPlayerSongs(Player)
												.Where(x => x.Title.ToLower().Contains(SearchString.ToLower()) || x.Artist.ToLower().Contains(SearchString.ToLower()))
												.OrderBy(x => x.Title)
												.ThenBy(x => x.Title.Length)
												.ToList();
									
								// Update sortKeyNew value
								sortKeyNew = SortItem.Artist;
								break;

							case SortItem.SongID:
							// Retrieve song list, and sort by artist
								loadedSongs = _songbookRepository.LoadPlayerSongs(Player)
												.Where(x => x.Title.ToLower().Contains(SearchString.ToLower()) || x.Artist.ToLower().Contains(SearchString.ToLower()))
												.OrderBy(x => x.Artist)
												.ToList();

								// Update sortKeyNew value
								sortKeyNew = SortItem.SongID;
								break;
						}
					}
					else // If no sorting has been applied yet, just sort the displayed songs
					{						
						// The toast is shown only for a user-driven sort, not for the silent
						// re-sort after a player is reselected.
						_userDialogs.Toast($"Songs sorted by {sortKeyNew}");

						// The case here is the sort to apply now, and each case advances SortBy
						// one step in the cycle SongID, Title, Artist.
						switch(sortKeyNew)
						{
							case SortItem.SongID:							
								// SongID must parse as an Int32 or Convert throws, which would
								// fault the sort task. Numeric order puts "9" before "10".
								loadedSongs = Songs.OrderBy(x => Convert.ToInt32(x.SongID)).ToList();
								
								// Update sortKeyNew value
								sortKeyNew = SortItem.Title;
								break;
							
							case SortItem.Title:							
								// Ordinal title order comes first. The length tie-break only
								// separates titles that compare equal.
								loadedSongs = Songs.OrderBy(x => x.Title).ThenBy(x => x.Title.Length).ToList();
									
								// Update sortKeyNew value
								sortKeyNew = SortItem.Artist;
								break;

							case SortItem.Artist:							
								loadedSongs = Songs.OrderBy(x => x.Artist).ToList();

								// Update sortKeyNew value
								sortKeyNew = SortItem.SongID;
								break;
						}											
					}
					
					// Change button label text
					IsSorted = false;
					// SortBy always names the next sort in the cycle, not the one on screen: after
					// a SongID sort it holds Title, after Title it holds Artist, and after Artist
					// it holds SongID. The button label can therefore show what the next tap will
					// do.
					SortBy = sortKeyNew.ToString();
					
					// Set SongList according to set sorting
					Songs = new ObservableCollection<Song>(loadedSongs);
				}
			});       
        }

		private async Task ChangePlayer()
		{

			await CoreMethods.PushPopupPageModel<SelectPlayerPopupPageModel>();			
		}

		private async Task AddToPlaylist(Song song)
		{
			// Open popup to add song to a playlist
			object[] data = { song, Player, "Add to playlist" };
    		// The popup unpacks this array by position: the song, then the player, then the popup
    		// title.
    		await CoreMethods.PushPopupPageModel<AddToPlaylistPopupPageModel>(data);
		}

		private async Task SelectPlaylist()
		{
			// Open popup to select a playlist
			object[] data = { new Song(), Player, "Select Playlist" };
    		await CoreMethods.PushPopupPageModel<AddToPlaylistPopupPageModel>(data);
		}

		private async Task ReportSong(Song song)
		{
			// Open popup to report song issue
    		await CoreMethods.PushPopupPageModel<ContactFormPopupPageModel>(song);
		}

		private void HideLabel()
		{
			IsLabelVisible = false;
		}
		
		public enum SortItem
		{
			Title,
			Artist,
			SongID
		}
    }
}
