/*
 * Drives a two-lane drag-race start light tree. On Awake it registers itself with the game
 * manager, turns every lamp off and snaps the tree onto its first anchor. Each lamp group is a set
 * of renderers whose material colour is picked from the colours array, paired with a set of flare
 * objects that are switched on alongside it. The public methods light the prestage, stage, yellow,
 * green and red groups, and reset or yellowOff clear them. Lane 2 drives the P1 arrays and lane 1
 * drives the P2 arrays.
 */
using UnityEngine;

public class lightTree_controller : MonoBehaviour {

	/// <summary>
	/// LED trees take their staging colours from entries 8 and 9 and drop the prestage flare once a
	/// lane stages. Globe trees use entries 0 and 1 and keep that flare.
	/// </summary>
	public enum lightTreeMode{
		LED = 1,
		globes = 0
	};
	public lightTreeMode type = lightTreeMode.globes;
	private Color  stagingActiveColour;
	private Color stagingInactiveColour;
	
	public Transform[] positions;
	
	public GameObject[] _P1stagingA;
	public GameObject[] _P1stagingB;
	public GameObject[] _P1stagingBwhite;
	public GameObject[] _P1yellow;
	public GameObject[] _P1green;
	public GameObject[] _P1red;
	public GameObject[] _P2stagingA;
	public GameObject[] _P2stagingB;
	public GameObject[] _P2stagingBwhite;
	public GameObject[] _P2yellow;
	public GameObject[] _P2green;
	public GameObject[] _P2red;
	
	public GameObject[] _flareP1stagingA;
	public GameObject[] _flareP1stagingB;
	public GameObject[] _flareP1stagingBwhite;
	public GameObject[] _flareP1yellow;
	public GameObject[] _flareP1green;
	public GameObject[] _flareP1red;
	public GameObject[] _flareP2stagingA;
	public GameObject[] _flareP2stagingB;
	public GameObject[] _flareP2stagingBwhite;
	public GameObject[] _flareP2yellow;
	public GameObject[] _flareP2green;
	public GameObject[] _flareP2red;
	
	/// <summary>
	/// Read by direct index. reset needs entries 0 to 7 for any tree, and an LED tree also needs
	/// entries 8 and 9, so LED mode requires ten entries.
	/// </summary>
	public Color[] colours;
	
	GameObject light;
	
	void Awake(){
		GameManager.Instance.lightTree = this;
		reset();
		
		//reposition light tree per race
		setPosition(0);
		
		if(type == lightTreeMode.globes){//globelightTree
			stagingActiveColour = colours[0];
			stagingInactiveColour = colours[1];
		}else{//LED light
			stagingActiveColour = colours[8];
			stagingInactiveColour = colours[9];
		}
	}
	
	/// <summary>
	/// Camera 1 selects anchor 1 and any other value selects anchor 0. Setting the parent keeps the
	/// world position, so localPosition is zeroed afterwards to snap the tree onto the anchor.
	/// </summary>
	void setPosition(int cam){
		
		if(cam == 1){
			transform.parent = positions[1];	
		}else{
			transform.parent = positions[0];	
		}
		
		transform.localPosition = Vector3.zero;
		
	}//setPosition
	
	/// <summary>
	/// Returns every lamp in both lanes to its off colour and hides every flare. Staging lamps use
	/// the inactive staging colour, white staging lamps colour 7, yellow colour 1, green colour 3
	/// and red colour 5.
	/// </summary>
	public void reset(){
		
		if(type == lightTreeMode.globes){//globelightTree
			stagingActiveColour = colours[0];
			stagingInactiveColour = colours[1];
		}else{//LED light
			stagingActiveColour = colours[8];
			stagingInactiveColour = colours[9];
		}
		
		foreach(GameObject go in _P1stagingA)
			go.GetComponent<Renderer>().material.color = stagingInactiveColour;
		
		foreach(GameObject go in _P1stagingB)
			go.GetComponent<Renderer>().material.color = stagingInactiveColour;
		
		foreach(GameObject go in _P1stagingBwhite)
			go.GetComponent<Renderer>().material.color = colours[7];
		
		foreach(GameObject go in _P1yellow)
			go.GetComponent<Renderer>().material.color = colours[1];
		
		foreach(GameObject go in _P1green)
			go.GetComponent<Renderer>().material.color = colours[3];
		
		foreach(GameObject go in _P1red)
			go.GetComponent<Renderer>().material.color = colours[5];
		
		foreach(GameObject go in _P2stagingA)
			go.GetComponent<Renderer>().material.color = stagingInactiveColour;
		
		foreach(GameObject go in _P2stagingB)
			go.GetComponent<Renderer>().material.color = stagingInactiveColour;
		
		foreach(GameObject go in _P2stagingBwhite)
			go.GetComponent<Renderer>().material.color = colours[7];
		
		foreach(GameObject go in _P2yellow)
			go.GetComponent<Renderer>().material.color = colours[1];
		
		foreach(GameObject go in _P2green)
			go.GetComponent<Renderer>().material.color = colours[3];
		
		foreach(GameObject go in _P2red)
			go.GetComponent<Renderer>().material.color = colours[5];
		
		
		
		foreach(GameObject go in _flareP1stagingA)
			go.SetActive(false);
		
		foreach(GameObject go in _flareP1stagingB)
			go.SetActive(false);
		
		foreach(GameObject go in _flareP1stagingBwhite)
			go.SetActive(false);
		
		foreach(GameObject go in _flareP1yellow)
			go.SetActive(false);
		
		foreach(GameObject go in _flareP1green)
			go.SetActive(false);
		
		foreach(GameObject go in _flareP1red)
			go.SetActive(false);
		
		foreach(GameObject go in _flareP2stagingA)
			go.SetActive(false);
		
		foreach(GameObject go in _flareP2stagingB)
			go.SetActive(false);
		
		foreach(GameObject go in _flareP2stagingBwhite)
			go.SetActive(false);
		
		foreach(GameObject go in _flareP2yellow)
			go.SetActive(false);
		
		foreach(GameObject go in _flareP2green)
			go.SetActive(false);
		
		foreach(GameObject go in _flareP2red)
			go.SetActive(false);
	}
	
	/// <summary>
	/// Clears the staging and yellow lamps and their flares the same way reset does, but leaves the
	/// green and red lamps and their flares as they are.
	/// </summary>
	public void yellowOff(){
		
		if(type == lightTreeMode.globes){//globelightTree
			stagingActiveColour = colours[0];
			stagingInactiveColour = colours[1];
		}else{//LED light
			stagingActiveColour = colours[8];
			stagingInactiveColour = colours[9];
		}
		
		foreach(GameObject go in _P1stagingA)
			go.GetComponent<Renderer>().material.color = stagingInactiveColour;
		
		foreach(GameObject go in _P1stagingB)
			go.GetComponent<Renderer>().material.color = stagingInactiveColour;
		
		foreach(GameObject go in _P1stagingBwhite)
			go.GetComponent<Renderer>().material.color = colours[7];
		
		foreach(GameObject go in _P1yellow)
			go.GetComponent<Renderer>().material.color = colours[1];
		
		
		
		foreach(GameObject go in _P2stagingA)
			go.GetComponent<Renderer>().material.color = stagingInactiveColour;
		
		foreach(GameObject go in _P2stagingB)
			go.GetComponent<Renderer>().material.color = stagingInactiveColour;
		
		foreach(GameObject go in _P2stagingBwhite)
			go.GetComponent<Renderer>().material.color = colours[7];
		
		foreach(GameObject go in _P2yellow)
			go.GetComponent<Renderer>().material.color = colours[1];
		
		
		
		
		foreach(GameObject go in _flareP1stagingA)
			go.SetActive(false);
		
		foreach(GameObject go in _flareP1stagingB)
			go.SetActive(false);
		
		foreach(GameObject go in _flareP1stagingBwhite)
			go.SetActive(false);
		
		foreach(GameObject go in _flareP1yellow)
			go.SetActive(false);
		
		foreach(GameObject go in _flareP2stagingA)
			go.SetActive(false);
		
		foreach(GameObject go in _flareP2stagingB)
			go.SetActive(false);
		
		foreach(GameObject go in _flareP2stagingBwhite)
			go.SetActive(false);
		
		foreach(GameObject go in _flareP2yellow)
			go.SetActive(false);
	}
	
	/// <summary>
	/// Lane 2 lights the first staging row of the P1 set and lane 1 that of the P2 set; any other
	/// lane number changes nothing.
	/// </summary>
	public void prestageLane(int lane){
		if(lane == 2){
			foreach(GameObject go in _P1stagingA)
				go.GetComponent<Renderer>().material.color = stagingActiveColour;
			
			foreach(GameObject go in _flareP1stagingA)
				go.SetActive(true);
			
		}
		if(lane == 1){
			foreach(GameObject go in _P2stagingA)
				go.GetComponent<Renderer>().material.color = stagingActiveColour;
			
			foreach(GameObject go in _flareP2stagingA)
				go.SetActive(true);
			
		}	
	}

	/// <summary>
	/// Lights the second staging row in the active staging colour and its white lamps in colour 6,
	/// with their flares, using the same lane mapping as prestageLane.
	/// </summary>
	public void stageLane(int lane){
		if(lane == 2){
			foreach(GameObject go in _P1stagingB)
				go.GetComponent<Renderer>().material.color = stagingActiveColour;
			
			foreach(GameObject go in _flareP1stagingB)
				go.SetActive(true);
			
			foreach(GameObject go in _P1stagingBwhite)
				go.GetComponent<Renderer>().material.color = colours[6];
			
			foreach(GameObject go in _flareP1stagingBwhite)
				go.SetActive(true);
			
			// On LED trees the prestage flare goes out when the lane stages, while the prestage
			// lamp keeps its active colour.
			if(type == lightTreeMode.LED){
				foreach(GameObject go in _flareP1stagingA)
					go.SetActive(false);
			}
		}
		if(lane == 1){
			foreach(GameObject go in _P2stagingB)
				go.GetComponent<Renderer>().material.color = stagingActiveColour;
			
			foreach(GameObject go in _flareP2stagingB)
				go.SetActive(true);
			
			foreach(GameObject go in _P2stagingBwhite)
				go.GetComponent<Renderer>().material.color = colours[6];
			
			foreach(GameObject go in _flareP2stagingBwhite)
				go.SetActive(true);
			
			if(type == lightTreeMode.LED){
				foreach(GameObject go in _flareP2stagingA)
					go.SetActive(false);
			}
			
		}
	}
	
	/// <summary>
	/// Lights the yellow lamps of both lanes together in colour 0, the same entry that globe trees
	/// use for active staging.
	/// </summary>
	public void yellow(){
		
		foreach(GameObject go in _P1yellow)
			go.GetComponent<Renderer>().material.color = colours[0];
		
		foreach(GameObject go in _flareP1yellow)
			go.SetActive(true);
		
		
		
		foreach(GameObject go in _P2yellow)
			go.GetComponent<Renderer>().material.color = colours[0];
		
		foreach(GameObject go in _flareP2yellow)
			go.SetActive(true);
	}
	
	/// <summary>
	/// Lane 1 maps to the P2 set and every other value, not just 2, maps to the P1 set. The staging
	/// methods, by contrast, ignore unknown lanes.
	/// </summary>
	public void greenlight(int lane){
		if(lane == 1)
		P2green();
		else
		P1green();
	}
	
	/// <summary>
	/// Lit green lamps use colour 2 and unlit ones colour 3. Their flares stay on until reset hides
	/// them, because yellowOff leaves them alone.
	/// </summary>
	void P1green(){
		
		foreach(GameObject go in _P1green)
			go.GetComponent<Renderer>().material.color = colours[2];
		
		foreach(GameObject go in _flareP1green)
			go.SetActive(true);
	}
	
	void P2green(){
		
		foreach(GameObject go in _P2green)
			go.GetComponent<Renderer>().material.color = colours[2];
		
		foreach(GameObject go in _flareP2green)
			go.SetActive(true);
	}
	
	
	/// <summary>
	/// Uses the same lane mapping as greenlight; lit red lamps use colour 4 and unlit ones colour
	/// 5.
	/// </summary>
	public void redlight(int lane){
		if(lane == 1)
		P2red();
		else
		P1red();
	}
	
	void P1red(){
		
		foreach(GameObject go in _P1red)
			go.GetComponent<Renderer>().material.color = colours[4];
		
		foreach(GameObject go in _flareP1red)
			go.SetActive(true);
	}
	
	void P2red(){
		
		foreach(GameObject go in _P2red)
			go.GetComponent<Renderer>().material.color = colours[4];
		
		foreach(GameObject go in _flareP2red)
			go.SetActive(true);
	}
	
}
