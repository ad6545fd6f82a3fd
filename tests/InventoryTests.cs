/*
 * Builds the inventory screen inside the phone prefab, opens it through the gaze as the player
 * would, and checks gear thumbnails, texts, bait buttons and the equip button against the
 * inventory. Open fills the inventory first and builds the UI second. The spawner then copies the
 * prefab, so OpenPhone re-points root and equip at the open copy, and the Child, Text and Bait
 * helpers read that copy. The phone is closed and reopened to show that later inventory changes
 * appear at the next opening.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class InventoryTests : GameTest
{
	/// <summary>
	/// Distinct sprites, compared by reference, tell which background or thumbnail a button was
	/// given.
	/// </summary>
	static readonly Sprite equippedBait = new Sprite(), plainBait = new Sprite(), rod2 = new Sprite(), reel3 = new Sprite(), bobber2 = new Sprite();
	/// <summary>
	/// Points at the prefab's inventory node while Open builds it, then at the open copy once
	/// OpenPhone runs.
	/// </summary>
	GameObject root;
	InventoryEquipButton equip;
	FishODexSpawner spawner;

	// The inventory screen as the phone prefab holds it: texts, gear buttons, a button per bait (the default baits
	// shown only when they are the default), the equip button; its tab, the phone's close button and the sprite
	// registry. The phone is opened on it.
	Inventory Open(int bait2)
	{
		InventoryManager manager = Service<InventoryManager>();
		manager.InitializeInventory(null);
		Service<Quest>().InitializeQuest(null);
		Inventory inventory = manager.Inventory;
		inventory.Rod = RodType.Rod2;
		inventory.Reel = ReelType.Reel3;
		inventory.Bobber = BobberType.Bobber2;
		inventory.Money = 42;
		// Open(0) keeps Bait2 in the inventory with none left, unlike a bait that was never added.
		inventory.Baits[BaitType.Bait2] = bait2;

		InventoryImageRegistry registry = Make<InventoryImageRegistry>("InventoryImageRegistry");
		registry.RodSpriteList = new[] { new InventoryImageRegistry.RodSprite { rodType = RodType.Rod2, sprite = rod2 } };
		registry.ReelSpriteList = new[] { new InventoryImageRegistry.ReelSprite { reelType = ReelType.Reel3, sprite = reel3 } };
		registry.BobberSpriteList = new[] { new InventoryImageRegistry.BobberSprite { bobberType = BobberType.Bobber2, sprite = bobber2 } };

		spawner = PhoneSpawner();
		GameObject phone = spawner.fishODex.gameObject;
		root = Child(phone, "Inventory");
		// The page starts hidden; only the tab whose content it is shows it.
		root.SetActive(false);
		Child(phone, "Tab").AddComponent<FishODexMenuButton>().content = root;
		// Tab, close, bait and equip buttons get separate local positions so the gaze ray hits one
		// of them at a time; LookAt gives each one a box collider.
		Child(phone, "Tab").transform.localPosition = new Vector3(0f, 80f, 0f);
		Child(phone, "Close").AddComponent<FishODexCloseButton>().transform.localPosition = new Vector3(80f, 80f, 0f);
		InventoryGUI gui = root.AddComponent<InventoryGUI>();
		gui.descriptionHeader = Child("Header").AddComponent<Text>();
		gui.descriptionText = Child("Description").AddComponent<Text>();
		gui.BalanceText = Child("Balance").AddComponent<Text>();
		InventoryItemButtonRod rod = Child("Rod").AddComponent<InventoryItemButtonRod>();
		rod.thumbnail = Child("Rod/Thumbnail").AddComponent<Image>();
		rod.selectedGlow = Child("Rod/Glow").AddComponent<Image>();
		InventoryItemButtonReel reel = Child("Reel").AddComponent<InventoryItemButtonReel>();
		reel.thumbnail = Child("Reel/Thumbnail").AddComponent<Image>();
		reel.selectedGlow = Child("Reel/Glow").AddComponent<Image>();
		InventoryItemButtonBobber bobber = Child("Bobber").AddComponent<InventoryItemButtonBobber>();
		bobber.thumbnail = Child("Bobber/Thumbnail").AddComponent<Image>();
		bobber.selectedGlow = Child("Bobber/Glow").AddComponent<Image>();
		foreach (BaitType type in new[] { BaitType.Bait1, BaitType.Bait1QuestUpgrade, BaitType.Bait2, BaitType.BaitIAP1 })
		{
			InventoryItemButtonBait bait = Child(type.ToString()).AddComponent<InventoryItemButtonBait>();
			bait.baitType = type;
			// Each enum step is 30 units along x: value 2 sits at 0 and value 4 at 60.
			bait.transform.localPosition = new Vector3(30f * (int)type - 60f, 0f, 0f);
			bait.defaultBackGround = plainBait;
			bait.equippedBackGround = equippedBait;
			bait.backgroundImage = bait.gameObject.AddComponent<Image>();
			bait.selectedGlow = Child(type + "/Glow").AddComponent<Image>();
			bait.amountText = Child(type + "/Amount").AddComponent<Text>();
			// Rests on enum order: the listed baits declared up to Bait1QuestUpgrade become
			// infinite defaults with no amount to count.
			if (type <= BaitType.Bait1QuestUpgrade)
			{
				bait.infiniteAmount = true;
				bait.gameObject.AddComponent<InventoryItemDefaultBait>();
			}
		}
		equip = Child("Equip").AddComponent<InventoryEquipButton>();
		equip.transform.localPosition = new Vector3(0f, -60f, 0f);
		equip.backGroundImage = equip.gameObject.AddComponent<Image>();
		equip.buttonText = Child("Equip/Text").AddComponent<Text>();
		Frames();
		OpenPhone();
		return inventory;
	}

	// The spawner opens a copy of the phone prefab; its tab shows the inventory screen.
	void OpenPhone()
	{
		// FindObjectOfType finds the opened copy, because the prefab itself is kept out of the
		// scene.
		Select(spawner);
		FishODex phone = Object.FindObjectOfType<FishODex>();
		Select(phone.GetComponentInChildren<FishODexMenuButton>());
		root = phone.transform.Find("Inventory").gameObject;
		equip = root.GetComponentInChildren<InventoryEquipButton>();
		Frames();
	}

	/// <summary>
	/// Missing nodes are made rather than reported, so a wrong path in a check ends with a null
	/// component, not a null object.
	/// </summary>
	GameObject Child(string path) { return Child(root, path); }

	string Text(string path) { return Child(path).GetComponent<Text>().text; }
	InventoryItemButtonBait Bait(BaitType type) { return Child(type.ToString()).GetComponent<InventoryItemButtonBait>(); }

	[Fact]
	public void EquippedGearShowsAndABaitInStockCanBeEquipped()
	{
		Inventory inventory = Open(3);
		Assert.Same(rod2, Child("Rod/Thumbnail").GetComponent<Image>().sprite);
		Assert.Same(reel3, Child("Reel/Thumbnail").GetComponent<Image>().sprite);
		Assert.Same(bobber2, Child("Bobber/Thumbnail").GetComponent<Image>().sprite);
		Assert.Equal("Carbon Rod", Text("Header"));
		Assert.Equal("42", Text("Balance"));
		Assert.Equal("Equipped", Text("Equip/Text"));
		// With the equipped rod selected, the button reads Equipped and can't be pressed.
		Assert.False(equip.IsSelectable(null));
		Assert.Equal("3", Text("Bait2/Amount"));
		Assert.Same(equippedBait, Bait(BaitType.Bait1).backgroundImage.sprite);

		List<BaitType> equipped = new List<BaitType>();
		// The lambda captures a local, so its delegate's target is a closure object, and the next
		// test's GameTest constructor removes it from this static signal.
		InventoryGUI.equipBaitNotification.AddListener(b => equipped.Add(b));
		Select(Bait(BaitType.Bait2));
		Assert.Equal("Shrimp", Text("Header"));
		Assert.Equal("Equip", Text("Equip/Text"));
		Assert.True(equip.IsSelectable(null));
		Select(equip);
		Assert.Equal(BaitType.Bait2, inventory.CurrentBait);
		Assert.Equal(new[] { BaitType.Bait2 }, equipped);
		Assert.Same(equippedBait, Bait(BaitType.Bait2).backgroundImage.sprite);
		Assert.Same(plainBait, Bait(BaitType.Bait1).backgroundImage.sprite);
		Assert.Equal("Equipped", Text("Equip/Text"));
		Assert.False(equip.IsSelectable(null));

		// Hiding and reshowing the page makes it read the changed money, counts and baits afresh.
		root.SetActive(false);
		inventory.Money = 7;
		inventory.Baits[BaitType.Bait2] = 2;
		inventory.Baits.Remove(BaitType.Bait1);
		root.SetActive(true);
		Assert.Equal("Carbon Rod", Text("Header"));
		Assert.Equal("7", Text("Balance"));
		Assert.Equal("2", Text("Bait2/Amount"));
		// The infinite default bait, of which the inventory keeps no count, can be equipped again.
		Select(Bait(BaitType.Bait1));
		Assert.True(equip.IsSelectable(null));
	}

	// A bait with none left can't be equipped; one the inventory never had has no button; only the default
	// bait among the quest baits is shown.
	[Fact]
	public void BaitWithNoneLeftCannotBeEquippedAndMissingBaitsAreHidden()
	{
		Inventory inventory = Open(0);
		Select(Bait(BaitType.Bait2));
		Assert.Equal("Equip", Text("Equip/Text"));
		Assert.False(equip.IsSelectable(null));
		Assert.Equal(BaitType.Bait1, inventory.CurrentBait);
		Assert.False(Child("BaitIAP1").activeSelf);
		Assert.True(Child("Bait1").activeSelf);
		Assert.False(Child("Bait1QuestUpgrade").activeSelf);

		// Bait bought while the phone is closed shows, with its count, at the next opening.
		Select(Object.FindObjectOfType<FishODexCloseButton>());
		Frames();
		inventory.Baits[BaitType.BaitIAP1] = 5;
		// OpenPhone copies the prefab anew and re-points root and equip at the new copy.
		OpenPhone();
		Assert.True(Child("BaitIAP1").activeSelf);
		Assert.Equal("5", Text("BaitIAP1/Amount"));
	}
}
