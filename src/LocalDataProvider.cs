/*
 * Saves the player's progress between launches. load() counts the launch, reads the two serialized
 * GameData files and drops any that is missing, unreadable or fails its hash check. It then reads
 * the word list and the PlayerPrefs values into public fields. updateResult and updateScores
 * change scores and totals only in memory, and save() rehashes and writes everything back. High
 * scores live in V1, and V2 keeps a copy in its backup arrays so that a bad V1 can be rebuilt.
 * load must run before other instance members, since the data objects stay null until then.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.Serialization;

/// <summary>
/// The player's saved data: scores and stats in the two hashed GameData files, the minted words in
/// a text file, and the ramp-up, surprise word offer and version number in PlayerPrefs.
/// </summary>
public class LocalDataProvider : MonoBehaviour {

	// Fixed keys for the GameData hashes.
	private const int HASH_KEY1 = 0x3c6ef372;
	private const int HASH_KEY2 = 0x1f83d9ab;

	/// <summary>
	/// The leading slash is needed because the name is appended straight onto persistentDataPath
	/// with no separator.
	/// </summary>
	private const string MY_WORDS_FILE = "/MyWords.txt";

	private const string KEY_LAUNCH_COUNT = "launch-count";
	private const string KEY_RAMPUP_LEVEL = "rampup-level";
	private const string KEY_SPECIAL_OFFER_DATE = "special-offer-date";
	private const string KEY_SPECIAL_WORD_INDEX = "special-word-index";
	private const string KEY_SPECIAL_WORD_SHOWN = "special-word-shown";
	private const string KEY_VERSION_NUMBER = "version-number";
	/// <summary>
	/// Writing and parsing both use this format with InvariantCulture, so the stored text reads
	/// back the same on any device locale.
	/// </summary>
	private const string DATE_FORMAT = "yyyy-MM-dd HH:mm:ss";

	public int currentVersionNumber;

	private DataManager.GameDataV1 dataV1;
	private DataManager.GameDataV2 dataV2;

	/// <summary>
	/// myWords rejects duplicates and myWordsList keeps first-seen order for the file. Update them
	/// together, as load and updateMyWords do.
	/// </summary>
	public HashSet<string> myWords;
	public List<string> myWordsList;

	public int lastHighScore;
	public int rampUpLevel;
	public DateTime specialOfferDate;
	public int specialDailyWordIndex;
	public bool specialDailyWordShown;
	public int loadedVersionNumber;

	public int totalGamesPlayed {
		get { return dataV2.totalGamesPlayed; }
		set { dataV2.totalGamesPlayed = value; }
	}

	public int totalScore {
		get { return dataV2.totalScore; }
		set { dataV2.totalScore = value; }
	}

	public int totalWordsFormed {
		get { return dataV2.totalWordsFormed; }
		set { dataV2.totalWordsFormed = value; }
	}

	public int totalBonus {
		get { return dataV2.totalBonus; }
		set { dataV2.totalBonus = value; }
	}

	public int[] highestMint { get { return dataV2.highestMint; } }

	// Counted into by SocialControl.
	public int[] connectedWordFreqs { get { return dataV1.connectedWordFreqs; } }
	public int[] wordScoreFreqs { get { return dataV1.wordScoreFreqs; } }

	public static int getLaunchCount() {
		return PlayerPrefs.GetInt(KEY_LAUNCH_COUNT, 0);
	}

	public static bool isTutorialCompletedLegacy() {
		return TutorialControl.isTutorialCompleted();
	}

	/// <summary>
	/// Counts this launch and reads everything saved. A GameData file that fails its hash is
	/// dropped: V1's high scores then come back from V2's backups when V2 is valid.
	/// </summary>
	public void load() {
		PlayerPrefs.SetInt(KEY_LAUNCH_COUNT, getLaunchCount() + 1);

		dataV2 = read<DataManager.GameDataV2>(DataManager.GameDataV2.name);
		// v2Valid is kept so that V1 is rebuilt only from backups that passed their own hash, not
		// from the fresh defaults below.
		bool v2Valid = dataV2 != null && dataV2.isHashValid();
		if (!v2Valid) {
			dataV2 = new DataManager.GameDataV2();
		}

		dataV1 = read<DataManager.GameDataV1>(DataManager.GameDataV1.name);
		if (dataV1 == null || !dataV1.isHashValid()) {
			dataV1 = new DataManager.GameDataV1();
			if (v2Valid) {
				// The copy length comes from V1's arrays, so V2's backup arrays must be at least
				// as long or Array.Copy throws.
				Array.Copy(dataV2.backupHighScoreMoves, dataV1.highScoreMoves, dataV1.highScoreMoves.Length);
				Array.Copy(dataV2.backupHighScoreTimed, dataV1.highScoreTimed, dataV1.highScoreTimed.Length);
			}
		}

		myWords = new HashSet<string>();
		myWordsList = new List<string>();
		string wordsPath = Application.persistentDataPath + MY_WORDS_FILE;
		if (File.Exists(wordsPath)) {
			foreach (string word in File.ReadAllLines(wordsPath)) {
				// Blank lines are skipped. HashSet.Add returns false for a repeat, so a duplicate
				// line never reaches the list.
				if (word.Length > 0 && myWords.Add(word)) {
					myWordsList.Add(word);
				}
			}
		}

		rampUpLevel = PlayerPrefs.GetInt(KEY_RAMPUP_LEVEL, 0);
		DateTime offerDate;
		// A missing or malformed date becomes DateTime.MinValue.
		specialOfferDate = DateTime.TryParseExact(PlayerPrefs.GetString(KEY_SPECIAL_OFFER_DATE, ""), DATE_FORMAT,
			CultureInfo.InvariantCulture, DateTimeStyles.None, out offerDate) ? offerDate : DateTime.MinValue;
		specialDailyWordIndex = PlayerPrefs.GetInt(KEY_SPECIAL_WORD_INDEX, 0);
		// PlayerPrefs has no bool, so the flag is stored as 1 or 0.
		specialDailyWordShown = PlayerPrefs.GetInt(KEY_SPECIAL_WORD_SHOWN, 0) == 1;
		loadedVersionNumber = PlayerPrefs.GetInt(KEY_VERSION_NUMBER, 0);
	}

	public void save() {
		// The hash is refreshed just before each write, so the stored hash matches the serialized
		// content.
		dataV1.updateHash(HASH_KEY1, HASH_KEY2);
		write(DataManager.GameDataV1.name, dataV1);
		dataV2.updateHash(HASH_KEY1, HASH_KEY2);
		write(DataManager.GameDataV2.name, dataV2);

		File.WriteAllLines(Application.persistentDataPath + MY_WORDS_FILE, myWordsList);

		PlayerPrefs.SetInt(KEY_RAMPUP_LEVEL, rampUpLevel);
		saveSpecialOffer();
		PlayerPrefs.SetInt(KEY_VERSION_NUMBER, currentVersionNumber);
	}

	public int getHighScore() {
		BoardConfig config = DataManager.instance.config;
		// Each play mode's array is indexed by board size.
		return getHighScores(config.playMode)[config.getBoardSize()];
	}

	/// <summary>
	/// Returns the high score as it stood before this score, and keeps it in lastHighScore.
	/// </summary>
	public int updateScores(int rows, int cols, BoardConfig.PlayMode playMode, int score) {
		int boardSize = BoardConfig.getBoardSize(rows, cols);
		int[] scores = getHighScores(playMode);
		// The backup array is chosen by the same test as the scores, so both arrays stay in step.
		int[] backups = playMode == BoardConfig.PlayMode.TIMED ? dataV2.backupHighScoreTimed : dataV2.backupHighScoreMoves;

		lastHighScore = scores[boardSize];
		// Only a strictly higher score replaces the old one. With 120 stored, a score of 150
		// returns 120 and stores 150 in both arrays. A score of 120 or 100 returns 120 and changes
		// nothing.
		if (score > lastHighScore) {
			scores[boardSize] = score;
			backups[boardSize] = score;
		}
		return lastHighScore;
	}

	public void updateResult(WordTracker tracker) {
		BoardConfig config = DataManager.instance.config;
		totalGamesPlayed++;
		totalScore += tracker.totalScore;
		totalWordsFormed += tracker.totalWords;
		totalBonus += tracker.bonusPoints;
		int boardSize = config.getBoardSize();
		// The highest mint per board size only ever rises.
		if (highestMint[boardSize] < tracker.maxMintScore) {
			highestMint[boardSize] = tracker.maxMintScore;
		}
		// Totals are added each call, so call this once per finished game.
		updateScores(config.rows, config.cols, config.playMode, tracker.totalScore);
	}

	/// <summary>
	/// True once any mint has joined two or more words.
	/// </summary>
	public bool hasConnectedWords() {
		// The index is a word count, so starting at 2 skips mints of zero or one word.
		for (int i = 2; i < dataV1.connectedWordFreqs.Length; i++) {
			if (dataV1.connectedWordFreqs[i] > 0) {
				return true;
			}
		}
		return false;
	}

	public void updateMyWords(HashSet<string> words) {
		foreach (string word in words) {
			if (myWords.Add(word)) {
				myWordsList.Add(word);
			}
		}
	}

	public void nextRampUpLevel(bool save) {
		rampUpLevel++;
		// With save false, the new level reaches disk only on the next save().
		if (save) {
			PlayerPrefs.SetInt(KEY_RAMPUP_LEVEL, rampUpLevel);
		}
	}

	/// <summary>
	/// Moves to the next surprise word, not yet shown.
	/// </summary>
	public void nextSpecialDailyWord() {
		// This changes memory only. saveSpecialOffer or save persists it.
		specialDailyWordIndex++;
		specialDailyWordShown = false;
	}

	public void saveSpecialOffer() {
		PlayerPrefs.SetString(KEY_SPECIAL_OFFER_DATE, specialOfferDate.ToString(DATE_FORMAT, CultureInfo.InvariantCulture));
		PlayerPrefs.SetInt(KEY_SPECIAL_WORD_INDEX, specialDailyWordIndex);
		PlayerPrefs.SetInt(KEY_SPECIAL_WORD_SHOWN, specialDailyWordShown ? 1 : 0);
	}

	private int[] getHighScores(BoardConfig.PlayMode playMode) {
		return playMode == BoardConfig.PlayMode.TIMED ? dataV1.highScoreTimed : dataV1.highScoreMoves;
	}

	// DataContractSerializer keeps the [Serializable] fields, private hashes included.
	private static T read<T>(string fileName) where T : class {
		string path = Application.persistentDataPath + fileName;
		if (!File.Exists(path)) {
			return null;
		}
		try {
			using (FileStream stream = File.OpenRead(path)) {
				return (T)new DataContractSerializer(typeof(T)).ReadObject(stream);
			}
		} catch (Exception e) {
			Debug.Log("Could not read " + path + ": " + e.Message);
			return null;
		}
	}

	private static void write<T>(string fileName, T data) {
		// File.Create overwrites any existing file, so each save replaces the whole object.
		using (FileStream stream = File.Create(Application.persistentDataPath + fileName)) {
			new DataContractSerializer(typeof(T)).WriteObject(stream, data);
		}
	}
}
