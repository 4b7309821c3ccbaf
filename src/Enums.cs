/// <summary>
/// The game's shared enums. gamestate numbers are compared and sent over the network
/// (matchmaking 2 ... finished 11), so the order must not change.
/// </summary>
public enum gamemode { singleplayer, multiplayer }

public enum gamestate { mainmenu, matchmaking = 2, tapToContinue, waitingForBurnout, burnout, prestaged, staged, raceReady, green, racing, finished }

/// <summary>
/// Also the inventory indexes 0-5.
/// </summary>
public enum itemCategory { engine, chassis, tire, track, livery, helmet }

public enum button { normal, disabled, selected, purchased, buyable }
