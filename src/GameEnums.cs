/// <summary>
/// The game's states and kinds. GameState is read by every page; GUNS has one value per
/// GameData.guns entry, in the same order.
/// </summary>
public enum GameState {
	GAMEMENU,
	GAMEPLAY,
	GAMESTORE
}

/// <summary>
/// Level plays the numbered levels of each map; Custom is the _CustomMode side of GameData.
/// </summary>
public enum GameMode {
	Level,
	Custom
}

public enum GUNS {
	DESERTEAGLE,
	AK47,
	SG552,
	M4A1,
	MP5,
	AUG,
	P90,
	Grenades,
	MAC10,
	NULL
}

public enum StoreState {
	StoreSetting,
	StoreMedical,
	StoreCoins,
	StoreWeapons
}

public enum CrossFireState {
	NorStatus
}
