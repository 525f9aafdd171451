/*
 * Runs a villager's offer to trade wheat for a hut. Clicking this villager toggles a canvas that
 * shows current wheat against the requirement, and Start wires the canvas's Accept and Wait
 * buttons. Accepting spends the wheat through the ResourceManager singleton, spawns a level-one
 * hut at the villager's spot under the same parent, adds 2 population and 40 experience, then
 * destroys the villager. The canvas must contain a Text named Requirements and buttons named
 * Accept and Wait.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class Quest: BaseBehaviour {

    [SerializeField]
    GameObject canvas;
    /// <summary>
    /// Start, Update and Wait all set the canvas from this flag, so the flag and the canvas stay in
    /// step. It starts false, so the canvas begins hidden.
    /// </summary>
    private bool setActive;
    private Transform parent;

    private Text requirements;
    private List<RequestReward> questRewards = new List<RequestReward>();
    [SerializeField]
    private int requiredWheat = 20;



    /// <summary>
    /// Setting Parent reparents this transform as well as storing the value.
    /// </summary>
    public Transform Parent
    {
        get
        {
            return parent;
        }
        set
        {
            this.transform.parent = value;
            parent = value;
        }
    }
    protected override void Awake()
    {
        base.Awake();
    }
    // Use this for initialization
    protected void Start () {
        // This must run before any click, because Update writes to the requirements text it finds.
        AddRequirements();
        
        SetupButtons();
        canvas.SetActive(setActive);
	}
	
	// Update is called once per frame
	protected void Update () {
        if (Input.GetMouseButtonDown(0))
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit))
            {
                // The hit must be tagged villager and be this object's own transform, so clicks on
                // other villagers don't toggle this canvas.
                if (hit.collider.tag.Equals("villager") && hit.collider.transform == this.transform)
                {
                    // The text is rebuilt on each click, for example "12/20", so it shows the
                    // current amount without updating every frame.
                    requirements.text = Resource.wheatName + ": " + Singleton<ResourceManager>.Instance.GetResource(Resource.wheatName).Amount + "/" + requiredWheat;
                    setActive = !setActive;
                    canvas.SetActive(setActive);
                }
            }
        }
    }


    private void SetupButtons()
    {
        Button[] buttons = canvas.GetComponentsInChildren<Button>();
        foreach(Button b in buttons)
        {
            // Buttons are matched by exact object name; any other buttons are left unwired.
            if (b.transform.name.Equals("Accept"))
            {
                b.onClick.AddListener(() => { this.Accept(); });
            }else if (b.transform.name.Equals("Wait"))
            {
                b.onClick.AddListener(() => { this.Wait(); });

            }
        }
    }

    private void AddRequirements()
    {
        Text[] texts = canvas.gameObject.GetComponentsInChildren<Text>();
        foreach (Text t in texts)
        {
            if (t.transform.name.Equals("Requirements"))
            {
                requirements = t;
                break;
            }

        }
        
        
    }

    private void Accept()
    {
        // With less wheat than required nothing happens, and the canvas stays open.
        if (Singleton<ResourceManager>.Instance.GetResource(Resource.wheatName).Amount >= requiredWheat)
        {
            Singleton<ResourceManager>.Instance.GetResource(Resource.wheatName).Amount -= requiredWheat;

            GameObject hut = Instantiate(Resources.Load("Models/Huts/level1", typeof(GameObject))) as GameObject;
            hut.transform.position = this.transform.position;
            // The hut goes under the villager's parent, not the villager itself, so it outlives
            // the Destroy below.
            hut.transform.parent = this.transform.parent;
            Singleton<ResourceManager>.Instance.AddResource(Resource.populationName, 2, false);
            Singleton<ResourceManager>.Instance.AddResource(Resource.xpName, 40, false);

            Destroy(this.gameObject);
        }
    }

    private void Wait()
    {
        this.setActive = !setActive;
        this.canvas.SetActive(setActive);
    }

    private void Abandon()
    {
        Destroy(gameObject);
    }
}
