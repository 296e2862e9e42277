using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Хит контроллер класс для отлова тыков по объектам на сцене.
/// </summary>
public class HitController {
	private List<GameObject> hitsList = new List<GameObject>();

	/// <summary>
	/// Обработка хитов по экрану для ПК.
	/// </summary>
	public void MakeHitsPC() {
		// Each PC click starts from an empty list, so only the current ray's hits remain.
		WipeHitList();
		RaycastHit[] hits = Physics.RaycastAll(Camera.main.ScreenPointToRay(Input.mousePosition));
		SaveToList(hits);
	}

	/// <summary>
	/// Обработка хитов по экрану для мобильных.
	/// </summary>
	public void MakeHitsMobile() {
		// Needs at least one active touch, because GetTouch(0) throws otherwise. Unlike the PC
		// version the list is not cleared here, so these hits add to the earlier ones.
		RaycastHit[] hits = Physics.RaycastAll(Camera.main.ScreenPointToRay(Input.GetTouch(0).position));
		SaveToList(hits);
	}

	/// <summary>
	/// Попали ли в кого либо хитом.
	/// </summary>
	/// <returns><c>true</c> попали в объект, <c>false</c>, если не попали в объект.</returns>
	public bool IsHitSomeone() {
		return(hitsList.Count > 0) ? true : false;
	}

	/// <summary>
	/// Получает первый верхний игровой объект по оси Z.
	/// </summary>
	/// <returns>Верхний игровой объект.</returns>
	public GameObject GetTopGameObject() {
		// Bubble sort by ascending z that stops after a pass with no swaps. Afterwards index 0
		// holds the object with the smallest z.
		for(int i = 0; i < hitsList.Count - 1; i++) {
			bool sort = false;
			for(int j = 0; j < hitsList.Count - i - 1; j++) {
				// Destroyed Unity objects compare equal to null. Such an entry is dropped and the
				// sort restarts from the beginning, one recursion per dropped entry.
				if(hitsList[j] == null || hitsList[j + 1] == null) {
					Debug.LogWarning("Exeption: There is no gameobject on top or it is destroyed.");
					hitsList.Remove((hitsList[j] == null) ? hitsList[j] : hitsList[j + 1]);
					return GetTopGameObject();
				}
				else {
					if(hitsList[j].transform.position.z > hitsList[j + 1].transform.position.z) {
						GameObject tempGO = hitsList[j];
						hitsList[j] = hitsList[j + 1];
						hitsList[j + 1] = tempGO;
						sort = true;
					}
				}
			}
			if(!sort) {
				break;
			}
		}
		// Null when nothing was hit.
		return (hitsList.Count > 0) ? hitsList[0] : null;
	}

	/// <summary>
	/// Очищает лист хитов.
	/// </summary>
	public void WipeHitList() {
		hitsList.Clear();
	}

	/// <summary>
	/// Сохраняет не повторяющиеся элементы с хитом в лист.
	/// </summary>
	/// <param name="hits">Массив хитов.</param>
	private void SaveToList(RaycastHit[] hits) {
		foreach(RaycastHit h in hits) {
			// One entry per GameObject, even when the ray passes several of its colliders.
			if(!hitsList.Contains(h.collider.gameObject)) {
				hitsList.Add(h.collider.gameObject);
			}
		}
	}

	private IEnumerator WipeHitsList() {
		yield return new WaitForEndOfFrame();
		hitsList.Clear();
	}

	public override string ToString()
	{
		string debugString = string.Empty;
		try {
			if(hitsList.Count > 0) {
				for(int i = 0; i < hitsList.Count; i++) {
					debugString += "HitList[ " + i + " ]:\n";
					debugString += "\tName: " + hitsList[i].name.ToString() + "\n";
					debugString += "\tTag: " + hitsList[i].tag + "\n";
					debugString += "\tPosition X: " + hitsList[i].transform.position.x + "\n";
					debugString += "\tPosition Y: " + hitsList[i].transform.position.y + "\n";
					debugString += "\tPosition Z: " + hitsList[i].transform.position.z + "\n";
					debugString += "\n";
				}
			}
			else {
				debugString += "HitList is empty.";
			}
		}
		catch {
		}
		return debugString;
	}
}
