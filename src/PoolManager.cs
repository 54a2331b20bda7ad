/*
 * Creates Budget inactive copies of each PoolElement prefab under one parent object and hands out
 * inactive copies on request. Build must run before Get, GetRandom or Clear, because it fills the
 * parallel Object, Trans and Availability arrays that they index. A slot is free when its object
 * is inactive and, if it has an IPoolAvailability component, that component reports it as
 * available. Deactivating an instance returns it to the pool.
 */
using UnityEngine;

[CreateAssetMenu (menuName = "Selmetro/Pool Manager")]
public class PoolManager : ScriptableObject
{

	public	string				Name;
	public	PoolElement[]		Element;

	Transform					PoolTrans;
	GameObject[]				Object;
	Transform[]					Trans;
	IPoolAvailability[]			Availability;
	int 						PoolSize;

	public void Build() {
		GameObject o			= new GameObject();
		o.name					= Name + " pool";
		PoolTrans				= o.transform;
		// Sums all budgets to size the pool. Budgets 3 and 5 give 8 slots, filled in element
		// order.
		int l 					= 0;
		int c					= Element.Length;
		for(int a = 0; a < c; a++) {
			l					+= Element[a].Budget;
		}
		PoolSize				= l;
		Object					= new GameObject[PoolSize];
		Trans					= new Transform[PoolSize];
		Availability			= new IPoolAvailability[PoolSize];
		int ns					= 0;
		int cs					= 0;
		for(int i = 0; i < c; i++) {
			GameObject p		= Element[i].Prefab;
			l					= Element[i].Budget;
			for(int i1 = 0; i1 < l; i1++) {
				GameObject obj	= Instantiate(p);
				obj.name		= p.name + i1;
				Transform tr	= obj.transform;
				Object[ns]		= obj;
				Trans[ns]		= tr;
				IPoolAvailability pa	= obj.GetComponent<IPoolAvailability>();
				if(pa != null) {
					Availability[ns] = pa;
					cs++;
				}
				obj.SetActive(false);
				tr.SetParent(PoolTrans);
				ns++;
			}
		}
		// When no instance has an availability component, the array is dropped, so the free checks
		// test only whether an object is active.
		if(cs == 0) {
			Availability	= null;
		}
	}

	public GameObject Get(Vector3 pos, Quaternion rot, bool sp = false, Transform parent = null) {
		for(int i = 0; i < PoolSize; i++) {
			GameObject o	= Object[i];
			if(!o.activeInHierarchy) { 
				// When some instances carry IPoolAvailability, an instance without it leaves a
				// null entry here and is always available.
				if(Availability == null || Availability[i] == null || Availability[i].IsAvailable()) {
					o.SetActive(true);
					Transform tr	= Trans[i];
					tr.position 	= pos;
					tr.rotation		= rot;
					// The instance is reparented only when sp is set. A null parent then puts it
					// back under the pool object.
					if(sp) {
						if(parent == null) {
							tr.SetParent(PoolTrans);
						} else {
							tr.SetParent(parent);
						}
					}
					return o;
				}
			}
		}
		return null;
	}

	int _GetRandom() {
		GameObject o;
		// Starts at a random slot and wraps around, so each slot is tried once. -1 means every
		// slot is busy.
		int ni			= UnityEngine.Random.Range(0, PoolSize);
		for(int i = 0; i < PoolSize; i++) {
			o	= Object[ni];
			if(!o.activeInHierarchy) { 
				if(Availability == null || Availability[ni] == null || Availability[ni].IsAvailable()) {
					o.SetActive(true);
					return ni;
				}
			}
			ni++;
			if(ni >= PoolSize) {
				ni = 0;
			}
		}
		return -1;
	}
		
	public GameObject GetRandom() {
		int i			= _GetRandom();
		if(i == -1) {
			return null;
		}
		return Object[i];
	}

	public GameObject GetRandom(Vector3 pos, Quaternion rot) {
		int i			= _GetRandom();
		if(i == -1) {
			return null;
		}
		Transform tr	= Trans[i];
		tr.position		= pos;
		tr.rotation		= rot;
		return Object[i];
	}

	public void Clear() {
		for(int i = 0; i < PoolSize; i++) {
			Object[i].SetActive(false);
		}
	}
}

[System.Serializable]
public class PoolElement {
	public GameObject Prefab;
	public int Budget;
}
