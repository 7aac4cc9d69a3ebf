using System;
using UnityEngine;

namespace AldaRio.General {
/// <summary>
/// Where MoneyGameobjectManager.ShowMoney puts the money it shows.
/// </summary>
public enum Position {
	WALLET,
	DROPZONE
}

public enum PanelTag {
	CALENDAR,
	PAYMENT_EVENT,
	COUNT_MINIGAME,
	COUNT_CHANGE_MINIGAME
}

/// <summary>
/// The controllers PanelManager shows together when the tagged panel opens.
/// </summary>
[Serializable]
public struct PanelInfo {
	public PanelTag PanelTag;
	public PanelController[] PanelControllers;
}

public enum CameraPositionTag {
	OVERVIEW,
	TABLET
}

[Serializable]
public struct CameraPosition {
	public CameraPositionTag CameraPositionTag;
	public Transform Transform;
}

/// <summary>
/// A product of the shop; Cost is in euros. Each breakdown is a way of paying for it in the change
/// minigame.
/// </summary>
[Serializable]
public struct Product {
	public string Title;
	public Sprite Image;
	public float Cost;
	public Money.MoneyBreakdown[] ChangeMinigameMoneyBreakdown;
}
}
