/*
 * Keeps one DataManager that lives across scenes, gathers the game's data components from its own
 * GameObject and exposes them through a static instance. Also defines two serializable save
 * records. Each record stores game statistics beside check values computed from them with two
 * integer keys. updateHash writes the check values and isHashValid recomputes and compares them,
 * so a record validates only after updateHash and while its data and keys stay unchanged.
 */
using UnityEngine;

public class DataManager : MonoBehaviour {

	public string appVersion;
	
	public static DataManager instance;
	
	public BoardConfig config;
	public BoardPolicy policy;
	public LocalDataProvider localProvider;
	public CloudDataProvider cloudProvider;
	public LanguageProvider languageProvider;
	
	public ThemeProvider theme;

	public bool isDebugBuild;
	
	/// <summary>
	/// The first instance survives scene loads and runs init; any later copy destroys its own
	/// GameObject, so instance keeps pointing at the first.
	/// </summary>
	void Awake() {
		if (instance == null){
			DontDestroyOnLoad(gameObject);
			instance = this;
			init();
		}else if(instance!=this){
			Destroy(gameObject);
		}
	}
	
	/// <summary>
	/// Every provider must be a component on this same GameObject; both load calls run only after
	/// all references are fetched.
	/// </summary>
	public void init(){
		policy = GetComponent<BoardPolicy>();
		config = GetComponent<BoardConfig>();
		localProvider = GetComponent<LocalDataProvider>();
		cloudProvider = GetComponent<CloudDataProvider>();
		theme = GetComponent<ThemeProvider>();
		languageProvider = GetComponent<LanguageProvider>();
		
		localProvider.load();
		languageProvider.load();
	}
	


	
	[System.Serializable]
	public class GameDataV1 {
		public const string name = "/Game1.bin";
		
		public int[] highScoreMoves;
		private int[] highScoreMovesHash;
		public int[] highScoreTimed;
		private int[] highScoreTimedHash;
		public int[] connectedWordFreqs;
		private long connectedWordFreqsHash;
		public int[] wordScoreFreqs;
		private long wordScoreFreqHash;

		public int key1;
		public int key2;

		
		public GameDataV1(){
			highScoreMoves = new int[10];
			highScoreMovesHash = new int[10];
			highScoreTimed = new int[10];
			highScoreTimedHash = new int[10];
			connectedWordFreqs = new int[10];
			wordScoreFreqs = new int[10];
		}

		/// <summary>
		/// Mixes key1, key2 and the value through nine rounds of subtract, subtract and xor-shift.
		/// int arithmetic wraps and &gt;&gt; keeps the sign, so the result depends on all three
		/// inputs and a stored value matches only when recomputed with the same keys.
		/// </summary>
		private int hash(int c){
			int a = key1;
			int b = key2;

			a=a-b;  a=a-c;  a=a^(c >> 13);
			b=b-c;  b=b-a;  b=b^(a << 8);
			c=c-a;  c=c-b;  c=c^(b >> 13);
			a=a-b;  a=a-c;  a=a^(c >> 12);
			b=b-c;  b=b-a;  b=b^(a << 16);
			c=c-a;  c=c-b;  c=c^(b >> 5);
			a=a-b;  a=a-c;  a=a^(c >> 3);
			b=b-c;  b=b-a;  b=b^(a << 10);
			c=c-a;  c=c-b;  c=c^(b >> 15);
			
			return c;
		}

		

		/// <summary>
		/// Xor-folds the elements onto -1 and then scrambles the result, without using the keys.
		/// Because of the fold, element order does not matter and equal pairs cancel, so {3,3,7}
		/// hashes like {7}. A null array returns -1 unscrambled.
		/// </summary>
		private long hash(int[] data){
			long hash = -1;

				if (data!=null){
					
					for(int i=0;i<data.Length;i++){
						hash = hash^data[i];
					}
					
					hash = (hash ^ 61) ^ (hash >> 16);
					hash = hash + (hash << 3);
					hash = hash ^ (hash >> 4);
					hash = hash * 0x27d4eb2d;
					hash = hash ^ (hash >> 15);
				}

			return hash;
		}

		/// <summary>
		/// The loop reads indices 0 to 9, so both score arrays need at least ten entries.
		/// </summary>
		public void updateHash(int key1, int key2){
			this.key1 = key1;
			this.key2 = key2;

			for(int i=0;i<10;i++){
				highScoreMovesHash[i] = hash(highScoreMoves[i]);
				highScoreTimedHash[i] = hash(highScoreTimed[i]);
			}

			connectedWordFreqsHash = hash(connectedWordFreqs);

			wordScoreFreqHash = hash(wordScoreFreqs);

		}

		/// <summary>
		/// A new instance holds zero hashes and so fails unless every value happens to hash to
		/// zero; after updateHash it passes until a value or key changes.
		/// </summary>
		public bool isHashValid(){
			for(int i=0;i<10;i++){
				if((highScoreMovesHash[i]!=hash(highScoreMoves[i]))
				   || (highScoreTimedHash[i]!=hash(highScoreTimed[i]))){
					return false;
				}
			}
			return (connectedWordFreqsHash==hash(connectedWordFreqs))
				&& (wordScoreFreqHash==hash(wordScoreFreqs));
		}

	}
	
	[System.Serializable]
	public class GameDataV2 {
		/// <summary>
		/// These are private and set only by updateHash, so isHashValid always uses the keys from
		/// the last update, which start at zero.
		/// </summary>
		private int key1 ;
		private int key2 ;

		public const string name = "/Game2.bin";
		
		public int[] backupHighScoreMoves;
		private long[] backupHighScoreMovesHash;
		public int[] backupHighScoreTimed;
		private long[] backupHighScoreTimedHash;
		public int totalGamesPlayed;
		public int totalGamesPlayedHash;
		public int totalWordsFormed;
		public int totalWordsFormedHash;
		public int totalScore;
		public int totalScoreHash;
		public int totalBonus;
		public int totalBonusHash;
		public int[] highestMint;
		private long[] highestMintHash;
		
		public GameDataV2(){
			backupHighScoreMoves = new int[10];
			backupHighScoreMovesHash = new long[10];
			backupHighScoreTimed = new int[10];
			backupHighScoreTimedHash = new long[10];
			highestMint = new int[10];
			highestMintHash = new long[10];
		}

		/// <summary>
		/// This is the same mix as GameDataV1's, so equal keys and an equal value give equal
		/// results in both records.
		/// </summary>
		private int hash(int c)
		{
			int a = key1;
			int b = key2;
			
			a=a-b;  a=a-c;  a=a^(c >> 13);
			b=b-c;  b=b-a;  b=b^(a << 8);
			c=c-a;  c=c-b;  c=c^(b >> 13);
			a=a-b;  a=a-c;  a=a^(c >> 12);
			b=b-c;  b=b-a;  b=b^(a << 16);
			c=c-a;  c=c-b;  c=c^(b >> 5);
			a=a-b;  a=a-c;  a=a^(c >> 3);
			b=b-c;  b=b-a;  b=b^(a << 10);
			c=c-a;  c=c-b;  c=c^(b >> 15);
			
			return c;
		}


		
		private long hash(int[] data){
			long hash = -1;
			if (data!=null){
				for(int i=0;i<data.Length;i++){
					hash = hash^data[i];
				}
				hash = (hash ^ 61) ^ (hash >> 16);
				hash = hash + (hash << 3);
				hash = hash ^ (hash >> 4);
				hash = hash * 0x27d4eb2d;
				hash = hash ^ (hash >> 15);
			}
			return hash;
		}
		
		/// <summary>
		/// All three arrays must have at least ten entries, because indices 0 to 9 are read.
		/// </summary>
		public void updateHash(int key1, int key2){
			this.key1 = key1;
			this.key2 = key2;

			for(int i=0;i<10;i++){
				backupHighScoreMovesHash[i] = hash(backupHighScoreMoves[i]);
				backupHighScoreTimedHash[i] = hash(backupHighScoreTimed[i]);
				highestMintHash[i] = hash(highestMint[i]);
			}
			totalBonusHash = hash(totalBonus);
			totalGamesPlayedHash=hash(totalGamesPlayed);
			totalScoreHash=hash(totalScore);
			totalWordsFormedHash=hash(totalWordsFormed);
		}
		
		/// <summary>
		/// The backup scores, the highest mints and the four totals are compared.
		/// </summary>
		public bool isHashValid(){
			for(int i=0;i<10;i++){
				if((backupHighScoreMovesHash[i]!=hash(backupHighScoreMoves[i]))
				   || (backupHighScoreTimedHash[i]!=hash(backupHighScoreTimed[i]))
				   || (highestMintHash[i]!=hash(highestMint[i]))){
					return false;
				}
			}

			return (totalBonusHash==hash(totalBonus))
				&& (totalGamesPlayedHash==hash(totalGamesPlayed))
					&& (totalScoreHash==hash(totalScore))
					&& (totalWordsFormedHash==hash(totalWordsFormed));
		}
	}
	
}
