/*
 * Keeps the level's running tallies of coins, gems and bullets and shows each as a
 * "collected/total" label on the GUIManager. Awake publishes the single instance and creates the
 * lists. Coins, chests, pots and destructibles then register themselves, raising the totals. Later
 * collection calls raise the collected counts through the properties, whose setters refresh the
 * labels. The Register methods rely on Awake having run first, since the lists are created there.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameProgress : MonoBehaviour {

	/// <summary>
	/// Chosen once per Awake as one of 0, 1, 2 or 3, because the integer overload of Random.Range
	/// excludes its upper bound.
	/// </summary>
	public static int randomSeed;

	public int bulletClip = 2;
    public int totalCoins = 0;
    public int totalGems = 0;



    //Save data inited
    protected int coinsCollected = 0;
    protected int gemsCollected = 0;


    //Bullets
    protected int bullets = 5;

    protected List<Coin> coins;
    protected List<Chest> chests;
    protected List<Pot> pots;
	protected List<Destructible> breakables;

	private static GameProgress instance = null;
	
	public static GameProgress Instance {
		get {
			return instance;
		}
	}
	
	/// <summary>
	/// Writes should go through this setter so the label refreshes with them; the ++ in CollectCoin
	/// does.
	/// </summary>
	public int CoinsCollected {
		get {
			return coinsCollected;
		}
		set {
			coinsCollected = value;
			UpdateCoinsCounter();
		}
	}
    
    public int Bullets {
		get {
			return bullets;
		}
		set {
			bullets = value;
			UpdateBulletsCounter();
		}
	}
	
	public int Gems {
		get {
			return gemsCollected;
		}
		set {
			gemsCollected = value;
			UpdateGemsCounter();
		}
	}
	
	void Awake() {
		instance = this;
		//Init vars
        coins = new List<Coin>();
        chests = new List<Chest>();
        pots = new List<Pot>();
		breakables = new List<Destructible>();

		randomSeed = Random.Range(0,4);
		Debug.Log ("This game's random seed is: " + randomSeed);
        totalCoins = 0;
        totalGems = 0;
	}

   protected void UpdateCoinsCounter() {
		GUIManager.Instance.coinsCounter.text = coinsCollected + "/" + totalCoins;
	}

	protected void UpdateGemsCounter() {
		GUIManager.Instance.gemsCounter.text = gemsCollected + "/" + totalGems;
	}

	protected void UpdateBulletsCounter() {
		GUIManager.Instance.bulletsCounter.text = bullets + "/" + bulletClip;
	}
	
	public void CollectCoin(Coin coin) {
		CoinsCollected++;
        coin.collected = true;
	}

    public void CollectGem(Gem gem) {
        Gems++;
    }

    public void CollectChest(Chest chest) {
        chest.collected = true;
    }

    public void CollectPot(Pot pot) {
        pot.collected = true;
    }
	
	public void BreakDestructible(Destructible breakable) {
        breakable.isBroken = true;
	}

    /// <summary>
    /// Coins whose coinId is -1 are never counted. The Contains check keeps a coin that registers
    /// twice from adding to totalCoins again.
    /// </summary>
    public void RegisterCoin(Coin coin) {
        if(coin.coinId != -1 && !coins.Contains(coin)) {
            coins.Add(coin);
            totalCoins++;
            UpdateCoinsCounter();
		}
	}

    /// <summary>
    /// Each new chest adds one to exactly one total: totalGems if it holds a gem, otherwise
    /// totalCoins.
    /// </summary>
    public void RegisterChest(Chest chest) {
        if(!chests.Contains(chest)) {
            chests.Add(chest);
            if(chest.holdsGem) {
            	totalGems++;
            	UpdateGemsCounter();
            }
            else {
            	totalCoins++;
            	UpdateCoinsCounter();
            }            
		}
	}
	
    public void RegisterPot(Pot pot) {
        if(!pots.Contains(pot)) {
            pots.Add(pot);
            if(pot.holdsCoin) {
                totalCoins++;
                UpdateCoinsCounter();
            }            
		}
	}

	public void RegisterDestructible(Destructible breakable) {
        if(!breakables.Contains(breakable)) {
            breakables.Add(breakable);
		}
	}
	
}
