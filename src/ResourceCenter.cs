/*
 * Central registry of prefabs, item colours and sound clips, reached through the static instance
 * i. ExecuteInEditMode makes Awake assign i in the editor as well as in play mode. GetItemColor
 * maps an item type to its configured colour.
 */
using Homebrew;
using UnityEngine;

[ExecuteInEditMode]
public class ResourceCenter : MonoBehaviour
{
    public static ResourceCenter i;

	/// <summary>
	/// Each Foldout attribute starts a named inspector group for the fields that follow it.
	/// </summary>
	[Foldout("Perfab", true)]
	public GameObject ItemPrefab;
    public GameObject PlayerPrefab;
    public GameObject PestPrefab;
    public GameObject WallPrefab;
    public GameObject DoorPrefab;
    public GameObject FoodGeneratorPrefab;
    public GameObject BlackOverlayPrefab;
    public GameObject BattleAreaTriggerPrefab;
    public GameObject FakeGroundPrefab;
    public GameObject RoomGroundPrefab;
    public GameObject AnchorPrefab;
    public GameObject DumbAnchorPrefab;
    public GameObject PortalPrefab;
    public GameObject ExposionPrefab;
    public GameObject PlayerExposionPrefab;
    public GameObject PlayerBoostExposionPrefab;
    public GameObject LoveExposionPrefab;
    public GameObject ItemHudBgPrefab;
    public GameObject PlaceholderPrefab;
    public GameObject LevelTitlePrefab;
    
    [Foldout("Color", true)]
    public Color FoodColor;
    public Color PesticideColor;
    public Color MixtureColor;

    [Foldout("Sound", true)]
    public AudioClip step;
    public AudioClip jumpDrop;
    public AudioClip[] wins;
    public AudioClip[] hurts;
    public AudioClip[] teleports;
    public AudioClip angry1;
    public AudioClip blast1;

    public AudioClip[] playerPortals;
    public AudioClip[] pestHits;
    public AudioClip[] pestHappys;
    public AudioClip[] pestQuestions;
    public AudioClip[] pestEats;
    public AudioClip[] itemDrops;
    public AudioClip[] absorbs;
    public AudioClip[] spits;
    public AudioClip[] yells;
    public AudioClip ding;
    public AudioClip[] waters;
    public AudioClip[] cards;

    void Awake() {
        i = this;
    }

    /// <summary>
    /// Colours are read through the static i rather than this instance, so the result comes from
    /// whichever instance registered last. A type other than the three listed returns black.
    /// </summary>
    public Color GetItemColor(EnItemType type)
    {
        switch (type)
        {
            case EnItemType.Food:
                return i.FoodColor;
            case EnItemType.Pesticide:
                return i.PesticideColor;
            case EnItemType.Mixture:
                return i.MixtureColor;
        }

        return Color.black;
    }
}
