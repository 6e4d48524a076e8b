/*
 * Runs the character selection screen: each opening clones a template start machine, and the first
 * run builds one SampleCharacter per database entry inside a snapping scroll view, then plays an
 * entry animation before scrolling is unlocked. ScrollRectSnap events carry a screen index that
 * drives the name label, the buy or select button text and the price, and selectedCharacter
 * records the centred entry. Buying with coins or choosing an owned character writes to
 * SaveManager and refreshes the cap colours, while store prices are requested once through the
 * microtransactions plugin and cached. Leaving the screen runs StartEndAnimation and then
 * EndAnimation, which opens the target panel, and SkipAnimation cuts short whichever phase
 * animationType holds.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using SmartLocalization;

[RequireComponent( typeof( Animator ) )]
public class CharacterSelectGui : MenuPanel
{
	//Awake,Start
	private Animator guiAnimator;
	/// <summary>
	/// Working clone of sampleStartMashine, rebuilt on every OnOpened so each opening starts from a
	/// fresh animator while the template itself stays inactive.
	/// </summary>
	private CharacterSelectMachine startMachine;
	/// <summary>
	/// Keyed by the name GetProductName returns, but Scrolling looks prices up by the character id
	/// string, so a store price shows only when the two match.
	/// </summary>
	private Dictionary<string, string> characterPrices = new Dictionary<string, string>();

	/// <summary>
	/// Filled in GetAllCharacters order, so a list index equals the snap screen index and the index
	/// GetUsedCharacterIndex returns.
	/// </summary>
	private List<SampleCharacter> characterList;

	private enum AnimationState
	{
		None,	// No animation is playing
		Begin,	// We're entering
		End		// We're exiting
	}
	/// <summary>
	/// Update shows the skip button whenever this is not None; ActiveScrollBar, EndAnimation and
	/// SkipAnimation set it back to None.
	/// </summary>
	private AnimationState animationType;
	private int selectedCharacter;
	/// <summary>
	/// Whether the centred character shows its highlight: true once the entry animation ends, false
	/// once exit begins, and EndScrolling applies it.
	/// </summary>
	private bool selectedEffect;
	private bool isPricesDownloading;
	/// <summary>
	/// When not null, the store purchase for this id starts as soon as the price request callback
	/// runs.
	/// </summary>
	private CharacterId? pendingPurchase;
	
	//setInspectorvalues
	public Text characterNameText;
	public Text buyButtonText;
	public Text characterPriceText;
	public Image characterPriceImage;
	public Image removeAdsImage;
	public ScrollRect scrollRect;
	public SampleCharacter sampleCharacterPrefab;
	/// <summary>
	/// Raises start, scrolling and end events with a screen index; AddCharacter increments its
	/// screens count.
	/// </summary>
	public ScrollRectSnap scrollRectSnapComponent;
	public CharacterSelectMachine sampleStartMashine;
	public Button skipAnimationButton;
	public Animator gridAnimator;
	public MenuPanel slotmachineCoinPopup;
	public List<Button> controlButtons;

	//Events
	public static System.Action onStartMachineCreateCharacter = () => { };
	/// <summary>
	/// The static hooks start as empty delegates, so RefreshGUI, StartEndAnimation and
	/// SkipAnimation can invoke them without a null check.
	/// </summary>
	public static System.Action onStartMachineDestroyCharacter = () => { };
	/// <summary>
	/// Given only to the centred character in RefreshCharacterColors; every other character gets an
	/// empty lambda.
	/// </summary>
	public static System.Action<CharacterId> onCreatedCharacter = (a) => { };
	public static System.Action onSkipAnimations = () => { };

	/// <summary>
	/// Coin prices indexed by scroll position, not by CharacterId, three entries per step; for
	/// example index 0 costs 0 and index 4 costs 200.
	/// </summary>
	public static int[] priceofcharacter = {0,100,100,100,200,200,200,400,400,400,800,800,800,1600,1600,1600,3000,3000,3000,6000,6000,6000,12000,12000,12000,25000,25000,25000,50000,50000,50000,100000,100000,100000};
	/// <summary>
	/// Set to true by ButtonGoToSlotMachine and never cleared in this class.
	/// </summary>
	public static bool isgotoslotmachine = false;
	/// <summary>
	/// Holds the scroll index of the last buy attempt as text, which is also sent with the plugin
	/// events.
	/// </summary>
	public static string isbuycharacter = string.Empty;
	public static bool isbuycharactering = false;

	//Awake
	void Awake()
	{
		// Cached for EndAnimation, which sets its Open bool to false.
		this.guiAnimator = base.GetComponent<Animator>();
	}

	//Start
	void Start()
	{
		// The template stays hidden; OnOpened activates a clone of it instead.
		this.sampleStartMashine.gameObject.SetActive( false );

		// StartScrolling clears the old highlight, Scrolling updates the labels while moving, and
		// EndScrolling restores the highlight and labels.
		this.scrollRectSnapComponent.StartScrollingEvent += this.StartScrolling;
		this.scrollRectSnapComponent.ScrollingEvent += this.Scrolling;
		this.scrollRectSnapComponent.EndScrollingEvent += this.EndScrolling;

		// Waits for Database.Instance before building the character list.
		StartCoroutine( this.Initializer() );

		//Give remove ads icon on first load
		SaveManager.Instance.SetBonusRemoveAdsGiven(true);
	}

	//On opened
	public override void OnOpened( Hashtable data )
	{
		base.OnOpened( data );

		// Recomputed on each opening so the highlight and the forwarded creation hook target the
		// character currently in use.
		this.selectedCharacter = this.GetUsedCharacterIndex();
		this.animationType = AnimationState.Begin;

		// Destroying the previous clone leaves only one start machine under the parent after
		// repeated openings.
		if ( this.startMachine != null )
		{
			Destroy( this.startMachine.gameObject );
		}
		
		this.startMachine = Instantiate( this.sampleStartMashine );
		this.startMachine.transform.SetParent( this.sampleStartMashine.transform.parent );
		this.startMachine.transform.position = this.sampleStartMashine.transform.position;
		this.startMachine.name = "Start Machine";
		this.startMachine.gameObject.SetActive( true );

		// The name label is re-bound to the Text inside the new clone, replacing the inspector
		// value each time.
		this.characterNameText = this.startMachine.GetComponentInChildren<Text>();
		
		this.startMachine.SetState( CharacterSelectMachine.MachineAnimationState.bejovetel );
		this.gridAnimator.SetTrigger( "In" );
		
		// The label and scrolling stay off until ActiveScrollBar turns them back on after the drop
		// animation.
		this.characterNameText.gameObject.SetActive( false );
		this.scrollRect.enabled = false;

		this.RefreshGUI();
		LoadCharacterPrices();
		CheckForCollectEmAllAchievement();
		
		//Analytics
		AnalyticsManager.LogEvent( "CharacterSelectPressed" );
	}

	//On Selected
	private void OnSelected( CharacterId id )
	{
		// Linear search for the entry's position; if the id is absent, index ends at the entry
		// count.
		int index = 0;
		foreach( Database.CharacterEntry entry in Database.Instance.GetAllCharacters() )
		{
			if( entry.id == id )
			{
				break;
			}
			index++;
		}

		// The same start, set and end sequence as GoToUsedCharacter, so the old highlight is
		// cleared before the target moves and the new one is applied after.
		this.StartScrolling( this.scrollRectSnapComponent.Target );
		this.scrollRectSnapComponent.SetSelectedID( index );
		this.EndScrolling( this.scrollRectSnapComponent.Target );

		// Each control button gets explicit navigation whose Up points at the chosen character,
		// keeping its existing left and right links.
		foreach(Button button in this.controlButtons)
		{
			// Navigation is a struct returned by value, so a new one is built and assigned whole.
			Navigation navigation;
			navigation = new Navigation();
			navigation.mode = Navigation.Mode.Explicit;
			if(button.navigation.selectOnRight!=null)
				navigation.selectOnRight = button.navigation.selectOnRight;
			if(button.navigation.selectOnLeft!=null)
				navigation.selectOnLeft = button.navigation.selectOnLeft;
			navigation.selectOnUp = this.characterList[index].gameObject.GetComponent<Selectable>();
			button.navigation = navigation;
		}
	}

	private void LoadCharacterPrices()
	{
		// Prices are requested only once per component, and later openings reuse the cache.
		if ( characterPrices.Count > 0 ) return;

		// Sized for every character but one, matching the Egg entry skipped below.
		string[] characterIds = new string[ Database.Instance.GetAllCharacters().Length - 1 ];
		int i = 0;
		foreach ( Database.CharacterEntry entry in Database.Instance.GetAllCharacters() )
		{
			Logger.Log( "Character: '" + entry.id.ToString() + "'" );

			if ( entry.id == CharacterId.Egg ) continue;

			characterIds[i] = entry.id.ToString();
			i++;
		}

		// Set and cleared around the asynchronous request; the callback clears it whether or not
		// the request succeeded.
		isPricesDownloading = true;

		PluginManager.Instance.Microtransactions.RequestProductData(
			characterIds,
			( Microtransactions.ProductDataResult productResult ) => {
				isPricesDownloading = false;

				if ( productResult.success )
				{
					foreach ( ProductData productData in productResult.result )
					{
						string productName = PluginManager.Instance.Microtransactions.GetProductName( productData.ProductId );
						string price = productData.FormattedPrice;

						// The key check keeps duplicate product names from reaching
						// Dictionary.Add, which would throw.
						if ( !characterPrices.ContainsKey( productName ) )
						{
							characterPrices.Add( productName, price );
						}
					}
				}

				// If purchase was pending, start the pending purchase
				if ( pendingPurchase != null )
				{
					InitiatePurchase( pendingPurchase.Value );
				}
			}
		);
	}

	//Update
	void Update()
	{
		// The button's active state changes only when it differs from animationType, so SetActive
		// is not called every frame.
		if ( this.animationType == AnimationState.None && this.skipAnimationButton.gameObject.activeSelf )
		{
			this.skipAnimationButton.gameObject.SetActive( false );
		}
		else if ( this.animationType != AnimationState.None && !this.skipAnimationButton.gameObject.activeSelf )
		{
			this.skipAnimationButton.gameObject.SetActive( true );
		}
	}

	//Initialize
	private IEnumerator Initializer()
	{
		// Polls once per frame until the database singleton exists, and the characterList null
		// check makes the build happen only once.
		while ( true )
		{
			if ( Database.Instance != null && this.characterList == null )
			{
				this.LoadAllCharacter();
				// GoToUsedCharacter waits one frame, then snaps to the character in use.
				StartCoroutine( this.GoToUsedCharacter() );
				break;
			}

			yield return null;
		}
	}
	//Star Scrolling
	private void StartScrolling( int index )
	{
		this.characterList[index].Selected( false );
	}
	//Scrolling
	private void Scrolling( int index )
	{
		// The localised key is built from the id, as "Character.Name." followed by the id's
		// ToString.
		this.characterNameText.text = SmartLocalization.LanguageManager.Instance.GetTextValue( "Character.Name." + this.characterList[index].id.ToString() );
		this.selectedCharacter = index;

		// An owned character shows Select and hides both the price and remove-ads icons.
		if ( SaveManager.Instance.HasOwnedCharacter( characterList[index].id ) )
		{
			buyButtonText.text = SmartLocalization.LanguageManager.Instance.GetTextValue( "Characterselect.Button.Select" );
			characterPriceImage.gameObject.SetActive( false );
			removeAdsImage.gameObject.SetActive(false);
		}
		else
		{
			buyButtonText.text = SmartLocalization.LanguageManager.Instance.GetTextValue( "Characterselect.Button.Buy" );
			// The remove-ads icon appears only when the bonus has not been given and removal was
			// not bought.
			if (!SaveManager.Instance.IsBonusRemoveAdsGiven() && !SaveManager.Instance.IsRemoveAdsPurchased())
			{
				removeAdsImage.gameObject.SetActive(true);
			}

			// A cached store price wins; otherwise the coin price for this scroll index is shown,
			// for example 1600 at index 13. The price image is shown in both branches.
			if ( characterPrices.ContainsKey( characterList[index].id.ToString() ) )
			{
				characterPriceImage.gameObject.SetActive( true );
				characterPriceText.text = characterPrices[ characterList[index].id.ToString() ];
			}
			else
			{
				characterPriceImage.gameObject.SetActive( true );
				characterPriceText.text = priceofcharacter[index].ToString();

			}
		}
	}
	//End Scrolling
	private void EndScrolling( int index )
	{
		// The highlight returns only if selectedEffect allows it, then the labels are refreshed
		// for the new index.
		this.characterList[index].Selected( this.selectedEffect );
		this.Scrolling( index );
	}
	//Go To Used Character
	private IEnumerator GoToUsedCharacter()
	{
		yield return null;
		this.StartScrolling( this.scrollRectSnapComponent.Target );
		// The start and end calls bracket SetSelectedID so the highlight moves from the old Target
		// to the new one.
		this.scrollRectSnapComponent.SetSelectedID( this.GetUsedCharacterIndex() );
		this.EndScrolling( this.scrollRectSnapComponent.Target );
	}
	//Load All Character
	private void LoadAllCharacter()
	{
		this.characterList = new List<SampleCharacter>();
		foreach ( Database.CharacterEntry entry in Database.Instance.GetAllCharacters() )//ciklusba veszi a lehetseges karaktereket
		{
			this.AddCharacter( entry.character.spriteResourceName, entry.id );
			
		}
		// Snapping is enabled only after every screen exists, and the template is hidden so it
		// never shows as an extra entry.
		this.scrollRectSnapComponent.enabled = true;
		this.sampleCharacterPrefab.gameObject.SetActive( false );
		this.RefreshGUI();
	}
	//Add Character
	private void AddCharacter( string spriteName, CharacterId id )
	{
		// Clones sit beside the prefab under the same parent, named by id, with cap colour showing
		// owned and in-use state.
		SampleCharacter newCharacter = Instantiate( this.sampleCharacterPrefab );
		newCharacter.transform.SetParent( this.sampleCharacterPrefab.transform.parent );
		newCharacter.name = id.ToString();

		newCharacter.SetBallSprite( spriteName, id );
		newCharacter.SetCapColor( SaveManager.Instance.HasOwnedCharacter( id ), SaveManager.Instance.GetUsedCharacter() == id );
		newCharacter.Selected( false );
		this.characterList.Add( newCharacter );

		// OnSelected is wired only on the Kongregate platform type.
		if (PlatformChecker.ValidPlatform(PlatformTypes.Kongregate))
		{
			newCharacter.onSelected += OnSelected;
		}
		// One snap screen per added character, keeping the screen count equal to the list count.
		this.scrollRectSnapComponent.screens++;
	}
	//Get Used Character Index
	private int GetUsedCharacterIndex()
	{
		// If the character in use is not found, the entry count is returned, one past the last
		// index.
		int i = 0;
		foreach ( Database.CharacterEntry entry in Database.Instance.GetAllCharacters() )
		{
			if ( entry.id == SaveManager.Instance.GetUsedCharacter() )
			{
				return i;
			}
			i++;
		}

		return i;
	}
	//Refresh GUI
	private void RefreshGUI( bool quickStart = false )
	{
		// quickStart stops every coroutine of this component, including a pending ActiveScrollBar
		// or exit sequence, before restarting the entry state.
		if ( quickStart )
		{
			StopAllCoroutines();
		}

		if ( this.scrollRectSnapComponent.enabled )
		{
			// Scrolling updates the labels for the current Target at once, while GoToUsedCharacter
			// snaps one frame later.
			StartCoroutine( GoToUsedCharacter() );
			Scrolling( this.scrollRectSnapComponent.Target );
		}

		onStartMachineCreateCharacter();
		this.startMachine.SetTrigger( CharacterSelectMachine.MachineAnimationTrigger.comein_full );

		this.RefreshCharacterColors( quickStart );

		// With quickStart, scrolling unlocks after zero seconds; otherwise it waits the machine's
		// dropStartAnimationTime.
		StartCoroutine( this.ActiveScrollBar( quickStart ? 0 : this.startMachine.dropStartAnimationTime ) );
	}

	private void RefreshCharacterColors( bool quickStart )//character colors
	{
		if ( this.characterList != null )
		{
			foreach ( SampleCharacter character in this.characterList )
			{
				character.Initialize();
				// Only the centred character forwards its creation to the static hook, so a single
				// character notifies listeners.
				if ( this.characterList[this.selectedCharacter] == character )
				{
					character.onCreatedCharacter = onCreatedCharacter;
				}
				else
				{
					character.onCreatedCharacter = ( a ) => { };
				}
				character.SetCapColor( SaveManager.Instance.HasOwnedCharacter( character.id ), SaveManager.Instance.GetUsedCharacter() == character.id );
				character.StartBeginAnimation( quickStart ? 0 : this.startMachine.dropStartAnimationTime );
			}
		}
	}

	//Active Scroll
	private IEnumerator ActiveScrollBar( float waitTime )
	{
		yield return new WaitForSeconds( waitTime );

		this.scrollRect.enabled = true;
		// The assignment sets selectedEffect to true and also passes that value to SetActive.
		this.characterNameText.gameObject.SetActive( this.selectedEffect = true );
		this.characterList[this.selectedCharacter].Selected( true );
		this.animationType = AnimationState.None;
		if (PlatformChecker.ValidPlatform(PlatformTypes.Kongregate))
		{
			// On Kongregate, event system focus goes to the character in use so keyboard
			// navigation starts there.
			UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(characterList[GetUsedCharacterIndex()].gameObject);
		}
	}
	//Start End Animation
	private IEnumerator StartEndAnimation( MenuPanel panel )
	{
		// After one frame, the view snaps back to the character in use, scrolling locks, and the
		// character plays its exit. One second later the machine empties, then the sequence waits
		// dropEndAnimationTime minus 3 seconds before EndAnimation; for example, 3.5 gives 0.5
		// seconds.
		yield return null;

		StartCoroutine(GoToUsedCharacter());
		this.scrollRect.enabled = false;
		this.characterNameText.gameObject.SetActive( false );
		this.characterList[this.selectedCharacter].StartEndAnimation( false );

		yield return new WaitForSeconds( 1.0f );

		onStartMachineDestroyCharacter();
		this.startMachine.SetState( CharacterSelectMachine.MachineAnimationState.felszippant );
		this.startMachine.SetTrigger( CharacterSelectMachine.MachineAnimationTrigger.comein_empty );

		yield return new WaitForSeconds( this.startMachine.dropEndAnimationTime - 3.0f );

		StartCoroutine( this.EndAnimation( panel ) );
	}
	//End Animation
	private IEnumerator EndAnimation( MenuPanel panel )
	{
		// Clears selectedEffect and the highlight in the same step.
		this.characterList[this.selectedCharacter].Selected( this.selectedEffect = false );
		this.characterNameText.gameObject.SetActive( false );

		this.guiAnimator.SetBool( "Open", false );
		this.gridAnimator.SetTrigger( "Out" );

		this.startMachine.SetState( CharacterSelectMachine.MachineAnimationState.kimenetel );

		// Gives the Out animations 0.4 seconds before the next panel opens.
		yield return new WaitForSeconds( 0.4f );

		// The animation for the screen has ended
		this.animationType = AnimationState.None;

		this.ButtonOpenScreen( panel );
	}

	//Button Checked Character Open Screen And Wait Animation
	public void ButtonCheckedCharacterOpenScreenAndWaitAnimation( MenuPanel panel )
	{
		// Play the end animation only if we selected a character
		CharacterId characterId = characterList[selectedCharacter].id;
		// Does nothing for an unowned character, so leaving this way needs an owned selection.
		if ( SaveManager.Instance.HasOwnedCharacter( characterId ) )
		{
			// SkipAnimation runs before the state becomes End, so it only finishes a pending Begin
			// phase, then the exit sequence starts.
			this.SkipAnimation( panel );
			this.animationType = AnimationState.End;
			StartCoroutine( this.StartEndAnimation( panel ) );
		}
	}
	//Button Open Screen And Wait Animation
	public void ButtonOpenScreenAndWaitAnimation( MenuPanel panel )
	{
		this.SkipAnimation( panel );
		this.animationType = AnimationState.End;
		StartCoroutine( this.StartEndAnimation( panel ) );
	}

	//Buy Selected Character
	public void BuySelectedCharacter()
	{
		// Set at the start of every press, owned or not.
		isbuycharactering = true;
		CharacterId characterId = characterList[selectedCharacter].id;
		if ( !SaveManager.Instance.HasOwnedCharacter( characterId ) )
		{
			// Stores the scroll Target, the same index used to read priceofcharacter.
			isbuycharacter = scrollRectSnapComponent.Target.ToString();
			Plugin_Miririo.Event("Role", isbuycharacter.ToString());
			Plugin_Miririo.Event("Role", "PressButton");
			//Analytics
			
			AnalyticsManager.LogEvent( "CharacterBuyPressed", "characterId", characterId.ToString() );
			// The stored total goes through coinpl.SwitchToReallyNumber before the comparison and
			// in the shortfall below.
			if (priceofcharacter[scrollRectSnapComponent.Target]<=coinpl.SwitchToReallyNumber(SaveManager.Instance.GetTotalCollectedCoins()))
			{
				// Ownership and in-use state are saved first, then RefreshGUI(true) restarts the
				// entry state instantly before the coins are taken.
				SaveManager.Instance.AddOwnedCharacter( characterId );
				SaveManager.Instance.SetUsedCharacter( characterId );
				
				//Give remove ads icon on new character purchase/select
				SaveManager.Instance.SetBonusRemoveAdsGiven(true);
				//Analytics
				Logger.Log( "Purchase success!" );
				AnalyticsManager.LogEvent( "CharacterBuySucceeded", "characterId", characterId.ToString() );
				
				this.RefreshGUI( true );
				CheckForCollectEmAllAchievement();
				
				// Charges by scroll index; for example, Target 7 removes 400 coins.
				SaveManager.Instance.ReduceCoins(priceofcharacter[scrollRectSnapComponent.Target]);
				
				//Analytics
				Plugin_Miririo.Event("Role","Success"+isbuycharacter.ToString());
				Plugin_Miririo.Event("Role", "Success");
			}
			else
			{
				// The shortfall sent to the coin popup; for example, 150 coins against a price of
				// 400 gives 250.
				var difference = Mathf.Abs(coinpl.SwitchToReallyNumber(SaveManager.Instance.GetTotalCollectedCoins()) - priceofcharacter[scrollRectSnapComponent.Target]);

				var data = new System.Collections.Hashtable();

				data.Add("difference", difference);

				this.MenuSystem.popupLayer.OpenPanel(slotmachineCoinPopup, data);
			}
		}
		else
		{
			// An owned character only switches the one in use and recolours the caps with no
			// animation delay.
			SaveManager.Instance.SetUsedCharacter( characterId );
			this.RefreshCharacterColors( true );
			
			//Analytics
			AnalyticsManager.LogEvent( "CharacterSelected", "characterId", characterId.ToString() );
		}
	}

	/// <summary>
	/// Initiate purchase of a character through the store
	/// </summary>
	/// <param name="characterId"></param>
	private void InitiatePurchase( CharacterId characterId )
	{
		// Cleared first so the price callback cannot start the same purchase again.
		pendingPurchase = null;
		// The blocker stays up until the store callback and is hidden on both success and failure.
		WaitingBlocker.Instance.ShowWaitingBlocker();
		PluginManager.Instance.Microtransactions.BuyProduct(
			characterId.ToString(),
			( Microtransactions.BuyProductResult buyResult ) => {
				WaitingBlocker.Instance.HideWaitingBlocker();

				// Same bookkeeping as the coin purchase, but no coins are deducted.
				if ( buyResult.success )
				{
					SaveManager.Instance.AddOwnedCharacter( characterId );
					SaveManager.Instance.SetUsedCharacter( characterId );
					
					//Give remove ads icon on new character purchase/select
					SaveManager.Instance.SetBonusRemoveAdsGiven(true);
					//Analytics
					Logger.Log( "Purchase success!" );
					AnalyticsManager.LogEvent( "CharacterBuySucceeded", "characterId", characterId.ToString() );
					
					this.RefreshGUI( true );
					CheckForCollectEmAllAchievement();
				}
				else
				{
					string message = LanguageManager.Instance.GetTextValue("Popup.Purchase.Failed");
					// On Kongregate, the store's error text is appended to the localised message.
					if (PlatformChecker.PlatformType == PlatformTypes.Kongregate)
					{
						message += "\n" + buyResult.error;
					}
					// A single green OK button that closes the popup.
					MenuSystem.ShowPopupMessage(MessagePopup.IconType.Alert,
					                            message,1,
					                            new Color[]{Color.green},
					                            new string[] {LanguageManager.Instance.GetTextValue("Popup.Generic.Ok")},
					                            (int button) => { MenuSystem.popupLayer.CloseCurrent(); });
					
					//analytics
					var analyticsParams = new Dictionary<string, string>();
					analyticsParams.Add("characterId", characterId.ToString());
					analyticsParams.Add("error", buyResult.error);
					AnalyticsManager.LogEvent("CharacterBuyFailed", analyticsParams);
				}
			}
		);
	}

	//Button Go To Slot Machine
	public void ButtonGoToSlotMachine()
	{
		isgotoslotmachine = true;
		Plugin_Miririo.Event("SlotMachine", "GoToSlotMachine");
		
		// The coin total is rounded down, with 10 as the argument, before logging.
		AnalyticsManager.LogEvent("SlotmachineCharactersPressed", "totalCoins", AnalyticsManager.RoundDown(SaveManager.Instance.GetTotalCollectedCoins(), 10).ToString());
	}
	//Skip Animation
	public void SkipAnimation( MenuPanel panel )
	{
		onSkipAnimations();
		// Begin jumps to the finished entry state at once. End runs EndAnimation now with an
		// instant character exit. Either way the state becomes None, and the next Update hides the
		// skip button.
		if ( this.animationType == AnimationState.Begin )
		{
			this.RefreshGUI( true );
			this.gridAnimator.SetTrigger( "In" );
			this.startMachine.SetState( CharacterSelectMachine.MachineAnimationState.ures );
		}
		else if ( this.animationType == AnimationState.End )
		{
			StartCoroutine( this.EndAnimation( panel ) );
			this.characterList[this.selectedCharacter].StartEndAnimation( true );
		}

		this.animationType = AnimationState.None;
	}
	//Quick End Button
	public void QuickEndButton( MenuPanel panel )
	{
		// Starts EndAnimation directly, skipping the character exit and machine-emptying steps.
		StartCoroutine( this.EndAnimation( panel ) );
	}

	//Check For Collect 'em all Achievement
	private void CheckForCollectEmAllAchievement()
	{
		// True only if every database entry is owned; the loop stops at the first unowned one.
		bool isCollected = true;
		foreach ( Database.CharacterEntry entry in Database.Instance.GetAllCharacters() )
		{
			if ( !SaveManager.Instance.HasOwnedCharacter( entry.id ) )
			{
				isCollected = false;
				break;
			}
		}

		if ( isCollected )
		{
			Logger.Log( "Achievement Unlocked: Collect \'em all!" );
			// Runs on every opening and every purchase while all characters are owned, so the
			// unlock request can repeat.
			PluginManager.Instance.GamePlatform.UnlockAchievement( Achievements.CollectEmAll.ToString() );
			AnalyticsManager.CheckedLogEvent( "Achievement_CollectEmAll" );
		}
	}
}
