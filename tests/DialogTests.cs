/*
 * Tests the dialog system through its scene objects, without any input devices. Each test first
 * sets the quest state with QuestAt. It then builds either a speech-bubble Dialog with one
 * SpeechBubble per speaker, or a chat Dialog with a ChatContent. It steps frames and presses
 * continue buttons, and reads what is shown through Said or Chat, which return null when the text
 * is hidden. The tests check typing, one line per press, filler cycling, quest advancement at a
 * dialog's end, and the dialog file format.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class DialogTests : GameTest
{
	static TypewriterText Typewriter(GameObject parent)
	{
		TypewriterText typewriter = Child(parent, "Text").AddComponent<TypewriterText>();
		// The text box is 2000 wide so that bubble lines never wrap. The phone test narrows its
		// box to 500 so that it does wrap.
		typewriter.GetComponent<RectTransform>().sizeDelta = new Vector2(2000f, 100f);
		return typewriter;
	}

	static Quest QuestAt(string state)
	{
		// The inventory is initialised before the quest is built from a Session whose QuestState
		// is looked up by its id.
		Service<InventoryManager>().InitializeInventory(null);
		Quest quest = Service<Quest>();
		quest.InitializeQuest(new Session { QuestState = quest.GetStateFromId(state) });
		return quest;
	}

	// The docks: one speech-bubble Dialog with a bubble per speaker (SpeechCanvas/Text, SpeechCanvas/ContinueButton).
	static SpeechBubble[] Docks(params string[] speakers)
	{
		GameObject dialog = new GameObject("Dialog");
		dialog.AddComponent<Dialog>().CurrentDialogType = Dialog.DialogType.Speechbubble;
		SpeechBubble[] bubbles = new SpeechBubble[speakers.Length];
		for (int i = 0; i < speakers.Length; i++)
		{
			GameObject bubble = Child(dialog, speakers[i] + "Bubble");
			GameObject canvas = Child(bubble, "SpeechCanvas");
			Typewriter(canvas);
			Child(canvas, "ContinueButton").AddComponent<ContinueDialogButton>();
			bubbles[i] = bubble.AddComponent<SpeechBubble>();
			bubbles[i].characterId = speakers[i];
			// Bubbles sit 2 units apart along x, so the third speaker's bubble is at (4, 2, 0).
			bubble.transform.position = new Vector3(2f * i, 2f, 0f);
		}
		return bubbles;
	}

	static string Said(SpeechBubble bubble)
	{
		// Null means the bubble's SpeechCanvas is hidden, so Assert.Null checks that nobody is
		// speaking in that bubble.
		return bubble.transform.Find("SpeechCanvas").gameObject.activeSelf ? bubble.GetComponentInChildren<Text>().text : null;
	}

	void Continue(SpeechBubble bubble)
	{
		Select(bubble.GetComponentInChildren<ContinueDialogButton>());
	}

	static T Keeper<T>(string[] greetings, string[] fillers) where T : ShopKeeperInteraction
	{
		T keeper = Make<T>(typeof(T).Name);
		keeper.greetingDialogs = greetings;
		keeper.fillerDialogs = fillers;
		return keeper;
	}

	[Fact]
	public void ShopkeeperQuestDialogIsTypedAdvancedAndTellsTheQuest()
	{
		Quest quest = QuestAt("TutorialShop01");
		SpeechBubble[] bubbles = Docks("Player", "Shopkeep1");
		ShopKeep01Interaction keeper = Keeper<ShopKeep01Interaction>(new[] { "Shopkeep1Greeting" }, new[] { "Shopkeep1Filler" });

		// After two frames only the speaker prefix is shown. Sixty frames of 0.05 s, three seconds
		// in all, finish typing the line.
		Frames(2);
		Assert.Equal("Jim Bob: ", Said(bubbles[1]));
		// The keeper cannot be selected while its own dialog is running.
		Assert.False(keeper.IsSelectable(null));
		Frames(60, 0.05f);
		Assert.Equal("Jim Bob: Howdy! I'm Jim Bob, and this here is my tackle shop.", Said(bubbles[1]));
		Assert.Null(Said(bubbles[0]));

		// Continuing a finished line hides that bubble. The next line appears in the player's
		// bubble.
		Continue(bubbles[1]);
		Assert.Null(Said(bubbles[1]));
		Frames(1, 0.05f);
		// One frame types only "The ". The press on the next line completes that line instead of
		// moving past it.
		Assert.Equal("You: The ", Said(bubbles[0]));
		Continue(bubbles[0]);
		Assert.Equal("You: The boss sent me. I need better gear.", Said(bubbles[0]));
		Continue(bubbles[0]);
		Frames(60, 0.05f);
		// The quest state stays the same until the last line has been continued.
		Assert.Equal("TutorialShop01", quest.CurrentState.Id);
		Continue(bubbles[1]);

		Assert.Equal("BuyReel01", quest.CurrentState.Id);
		Assert.Null(Said(bubbles[1]));
		// Once the quest dialog is over, the keeper can be selected again. It then speaks the
		// dialog for the new state.
		Assert.True(keeper.IsSelectable(null));
		Select(keeper);
		Frames(60, 0.05f);
		Assert.Equal("Jim Bob: First things first: that old reel won't do.", Said(bubbles[1]));
	}

	[Fact]
	public void ShopkeeperWithoutQuestDialogGreetsOnceThenCyclesFillers()
	{
		QuestAt("BuyReel01");
		SpeechBubble[] bubbles = Docks("Player", "Shopkeep1", "Shopkeep2");
		ShopKeeper02Interaction keeper = Keeper<ShopKeeper02Interaction>(new[] { "Shopkeep2Greeting" }, new[] { "Shopkeep2Filler", "Shopkeep1Filler" });
		Frames(2);
		// BuyReel01 has no dialog for this keeper, so its bubble stays hidden until it is
		// selected.
		Assert.Null(Said(bubbles[2]));

		// The greeting plays once. The fillers then follow in array order and wrap around:
		// Shopkeep2Filler, Shopkeep1Filler, then Shopkeep2Filler again. The Shopkeep1Filler line
		// belongs to Jim Bob, so it shows in bubble 1.
		string[] expected = { "Dharma Mae: Hello sugar! Need some bait?", "Dharma Mae: Fresh worms every morning. I dig them myself.",
			"Jim Bob: The biggest fish I ever hooked? Still out there.", "Dharma Mae: Fresh worms every morning. I dig them myself." };
		foreach (string line in expected)
		{
			Assert.True(keeper.IsSelectable(null));
			Select(keeper);
			Frames(60, 0.05f);
			SpeechBubble bubble = line.StartsWith("Jim") ? bubbles[1] : bubbles[2];
			Assert.Equal(line, Said(bubble));
			Continue(bubble);
		}
	}

	// The phone: a chat Dialog with the chat content (typewriter, continue button) below it.
	static ChatContent Phone()
	{
		GameObject phone = new GameObject("Phone");
		phone.AddComponent<Dialog>().CurrentDialogType = Dialog.DialogType.GuiChat;
		GameObject content = Child(phone, "ChatContent");
		TypewriterText typewriter = Typewriter(content);
		ContinueChatButton button = Child(content, "ContinueButton").AddComponent<ContinueChatButton>();
		ChatContent chat = content.AddComponent<ChatContent>();
		chat.typewriter = typewriter;
		chat.continueButton = button;
		chat.fillerDialogs = new[] { "ChatFiller" };
		// Each speaker's colour wraps their name prefix in a color tag, as in "<color=red>Boss:
		// </color>".
		chat.speakerSettings = new[] { new ChatContent.SpeakerSettings { characterId = "Boss", color = "red" }, new ChatContent.SpeakerSettings { characterId = "Player", color = "blue" } };
		return chat;
	}

	static string Chat(ChatContent chat)
	{
		// Null means the continue button is hidden, which happens once the chat has ended. The
		// typewriter text may still be showing.
		return chat.continueButton.gameObject.activeSelf ? chat.typewriter.GetComponent<Text>().text : null;
	}

	[Fact]
	public void PhoneChatIsTypedLineByLineAndItsEndTellsTheQuest()
	{
		Quest quest = QuestAt("Intro01");
		ChatContent chat = Phone();
		// The phone's text box: the lines wrap, the speaker's colour tags taking no width.
		chat.typewriter.GetComponent<RectTransform>().sizeDelta = new Vector2(500f, 150f);
		Frames(2);
		// The tags count for no width when wrapping, so the 500-wide box breaks the line after
		// "welcome ".
		Assert.Equal("<color=red>Boss: </color>", Chat(chat));
		Frames(60, 0.05f);
		Assert.Equal("<color=red>Boss: </color>Hey rookie, welcome \nto your new job!", Chat(chat));
		Select(chat.continueButton);
		Frames(1, 0.05f);
		Assert.Equal("<color=red>Boss: </color>The ", Chat(chat));
		Select(chat.continueButton);
		Assert.Equal("<color=red>Boss: </color>The lakes need their \nfish counted, and you're \nthe one to catch them.", Chat(chat));
		Select(chat.continueButton);
		Frames(60, 0.05f);
		Assert.Equal("<color=blue>You: </color>Sounds fun. Where do \nI start?", Chat(chat));
		Select(chat.continueButton);
		Frames(60, 0.05f);

		// After the last line the text stays on screen. The quest moves on only when the phone is
		// closed through FishODexCloseButton.
		Assert.Null(Chat(chat));
		Assert.Equal("<color=red>Boss: </color>Right there on the \nbeach. Close your phone \nand pick up that rod.", chat.typewriter.GetComponent<Text>().text);
		Assert.Equal("Intro01", quest.CurrentState.Id);
		Select(Make<FishODexCloseButton>("Close"));
		Assert.Equal("Tutorial01", quest.CurrentState.Id);
	}

	[Fact]
	public void ReopenedPhoneShowsTheStateChatOrAFillerAndAdvancesOneLineAPress()
	{
		Quest quest = QuestAt("CatchSwamp01");
		ChatContent chat = Phone();
		// In CatchSwamp01 the chat shows a finished line with no continue button, which makes it
		// an ended chat.
		Frames(62, 0.05f);
		Assert.Null(Chat(chat));
		Assert.Equal("<color=red>Boss: </color>Keep fishing, rookie. Check your missions if you get stuck.", chat.typewriter.GetComponent<Text>().text);
		Assert.Equal("CatchSwamp01", quest.CurrentState.Id);

		// The quest is advanced while the phone is inactive. Reactivating it shows the new state's
		// chat.
		chat.gameObject.SetActive(false);
		quest.GoToNextState();
		chat.gameObject.SetActive(true);
		Frames(60, 0.05f);
		Assert.Equal("<color=red>Boss: </color>Nice work in the swamp!", Chat(chat));
		// Left for another tab and back in the middle of the chat, it starts it again.
		chat.gameObject.SetActive(false);
		chat.gameObject.SetActive(true);
		Frames(60, 0.05f);
		Assert.Equal("<color=red>Boss: </color>Nice work in the swamp!", Chat(chat));
		Select(chat.continueButton);
		Frames(60, 0.05f);
		Assert.Equal("<color=red>Boss: </color>Dharma Mae called. She has something for you at the docks.", Chat(chat));
		Select(chat.continueButton);
		Frames(60, 0.05f);
		// Continuing the last line of this chat advances the quest without the phone being closed.
		Assert.Equal("TalkToDarma07", quest.CurrentState.Id);

		// The finished chat stays ended while Dharma Mae's dialog advances.
		List<string> ended = new List<string>();
		// The listener collects the ids of dialogs that end. It stays empty because the chat does
		// not end again while Dharma Mae speaks.
		Service<DialogEndEvent>().AddListener(ended.Add);
		SpeechBubble[] bubbles = Docks("Player", "Shopkeep2");
		ShopKeeper02Interaction dharma = Keeper<ShopKeeper02Interaction>(new[] { "Shopkeep2Greeting" }, new[] { "Shopkeep2Filler" });
		Frames(60, 0.05f);
		Continue(bubbles[1]);
		Frames(60, 0.05f);
		Assert.Equal("Dharma Mae: From now on they're your everyday bait. Rare fish love them.", Said(bubbles[1]));
		Assert.Empty(ended);
		Assert.False(dharma.IsSelectable(null));
	}

	[Fact]
	public void DialogFileGivesSpeakersByHeaderIndexAndAMissingFileEndsAfterOneLine()
	{
		// The file is named after the dialog id and placed under the test binaries' Resources
		// folder.
		string file = Path.Combine(System.AppContext.BaseDirectory, "Resources/Dialog/Text/en/FormatTest.txt");
		// The first row is a tab-separated header of speakers. Each later row holds an id, a
		// speaker index into that header, and the text, where a literal \n becomes a line break.
		// FormatTest_01 uses index 1, so Narrator speaks it with no name prefix. FormatTest_02
		// uses index 0, so Player speaks it as "You: Done". The blank row between them is passed
		// over.
		File.WriteAllText(file, "Player\tNarrator\nFormatTest_01\t1\tFirst\\nSecond\n\nFormatTest_02\t0\tDone\n");
		QuestAt("BuyReel01");
		SpeechBubble[] bubbles = Docks("Player", "Narrator");
		string ended = null;
		Service<DialogEndEvent>().AddListener(id => ended = id);
		Frames(1);
		try
		{
			Service<DialogSpeechbubbleStartEvent>().Dispatch("FormatTest");
			Frames(60, 0.05f);
		}
		finally { File.Delete(file); }
		Assert.Equal("First\nSecond", Said(bubbles[1]));
		Continue(bubbles[1]);
		Frames(10);
		Assert.Equal("You: Done", Said(bubbles[0]));
		Continue(bubbles[0]);
		Assert.Equal("FormatTest", ended);

		// An unknown id gives a single line from Player naming the missing dialog. Continuing that
		// line ends the dialog with the id that was requested.
		Service<DialogSpeechbubbleStartEvent>().Dispatch("Nowhere");
		Continue(bubbles[0]);
		Assert.Equal("You: Missing dialog Nowhere", Said(bubbles[0]));
		Continue(bubbles[0]);
		Assert.Equal("Nowhere", ended);
		Assert.Null(Said(bubbles[0]));
	}
}
