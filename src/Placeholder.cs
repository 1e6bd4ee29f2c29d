/*
 * Spawns and drives a card-like prop that shows either an item or a named pest. Create
 * instantiates the prefab, switches its children to the requested type, picks the material, and
 * either hides it for a later DropOut or lays it down with a small random tilt. Collisions play
 * card sounds for a limited count that a player hit refills.
 */
using EazyTools.SoundManager;
using UnityEngine;

public class Placeholder : MonoBehaviour {
    public string type = "Mixture";
    public TextMesh pestNameText;
    public Material itemMaterial;
    public Material pestMaterial;

    public int collisionCountAfterHitPlayer = 3;

    private ChildrenSwitcher switcher;

    int restCollisionCount;

    private string[] names = "James John Robert David Joseph Thomas Daniel Paul Mark Donald George Steven Edward Brian Ronald Kevin Jason Gary Jose Larry Frank Scott Eric Andrew Joshua Jerry Dennis Walter Peter Harold Henry Carl Arthur Ryan Roger Joe Juan Jack Albert Justin Terry Gerald Keith Samuel Willie Ralph Roy Bruce Adam Harry Fred Wayne Billy Steve Louis Jeremy Aaron Randy Howard Eugene Carlos Bobby Victor Martin Ernest Todd Jesse Craig Alan Shawn Sean Philip Chris Johnny Earl Jimmy Mary Linda Maria Susan Lisa Nancy Karen Betty Helen Sandra Donna Carol Ruth Sharon Laura Sarah Angela Brenda Amy Anna Pamela Martha Debra Amanda Marie Janet Ann Joyce Diane Alice Julie Teresa Doris Gloria Evelyn Jean Cheryl Joan Ashley Judith Rose Janice Kelly Nicole Judy Kathy Denise Tammy Irene Jane Lori Rachel Andrea Louise Sara Anne Wanda Bonnie Julia Ruby Lois Tina Norma Paula Diana Annie Emily Robin".Split(' ');

    /// <summary>
    /// Relies on Awake having built the switcher during Instantiate, which only happens when the
    /// prefab is active.
    /// </summary>
    public static Placeholder Create(Vector3 position, string type, Transform parent, bool disable = true)
    {
        var prefab = ResourceCenter.i.PlaceholderPrefab;
        var go = Object.Instantiate(prefab, parent, false);
        go.transform.localPosition = position;

        var script = go.GetComponent<Placeholder>();
        script.switcher.Switch(type);
        script.type = type;

        if (type == "Pest")
        {
            script.GiveNewName();
            script.GetComponent<MeshRenderer>().material = script.pestMaterial;
        }
        else
        {
            script.GetComponent<MeshRenderer>().material = script.itemMaterial;
        }

        // Hidden placeholders are revealed by DropOut, which sets their height and tilt at that
        // point.
        if (disable)
        {
            script.gameObject.SetActive(false);
        }
        else
        {
            script.transform.localRotation = Quaternion.Euler(-90f, -90f + Random.Range(-10f, 10f), Random.Range(-5f, 5f));
        }

        return script;
    }

    private void Awake()
    {
        this.switcher = new ChildrenSwitcher(this.transform);
    }

    /// <summary>
    /// A Player collision refills the count first, so with the default of 3 that hit plays a sound
    /// and two more collisions of any kind follow with sounds.
    /// </summary>
    private void OnCollisionEnter(Collision other)
    {
        if(other.gameObject.tag == "Player")
        {
            this.restCollisionCount = this.collisionCountAfterHitPlayer;
        }

        if(this.restCollisionCount > 0)
        {
            this.restCollisionCount--;
            SoundManager.PlaySound(RandomUtils.RandomChoose(ResourceCenter.i.cards), GlobalConfig.i.cardVolume,
                                    track: transform);
        }
    }

    public void DropOut()
    {
        this.gameObject.SetActive(true);

        var position = this.transform.localPosition;
        // Only y is randomized; x and z keep the position given at creation.
        position.y = Random.Range(0.5f, 0.8f);
        this.transform.localPosition = position;

        this.transform.localRotation = Quaternion.Euler(-90f + Random.Range(-10f, 10f), -90f + Random.Range(-10f, 10f), Random.Range(-5f, 5f));

        // Lets the first three collisions after appearing play card sounds.
        restCollisionCount = 3;
    }

    public void GiveNewName()
    {
        // Picks any of the space-separated entries, so names can repeat across calls.
        this.pestNameText.text = RandomUtils.RandomChoose(this.names);
    }
} 
