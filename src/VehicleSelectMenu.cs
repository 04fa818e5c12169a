/*
 * Lets the player step through CarSpawner's vehicle list with previous and next buttons. Every
 * selection spawns that car, stores its name in ObscuredPrefs, and updates which arrow buttons can
 * be pressed. Start restores the last saved vehicle by name.
 */
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class VehicleSelectMenu : MonoBehaviour 
{
    public Button PrevButton;
    public Button NextButton;

    private int m_selectedVehicleIndex;

	// Use this for initialization
	void Start () 
    {
        PrevButton.onClick.AddListener(PrevButtonClick);
        NextButton.onClick.AddListener(NextButtonClick);

        string lastSelected = ObscuredPrefs.GetString("SelectedVehicle", "Moped");
        // A saved name with no matching car falls back to the first vehicle in the list.
        Car c = CarSpawner.Instance.AllVehicles.Find(x => x.CarName == lastSelected) ?? CarSpawner.Instance.AllVehicles[0];
        
        SelectVehicle(c);
    }

    public void UpdateMenu()
    {
        // The index is read back from the spawner, so it matches whatever SelectedVehicle now
        // holds.
        m_selectedVehicleIndex = CarSpawner.Instance.AllVehicles.IndexOf(CarSpawner.Instance.SelectedVehicle);

        PrevButton.interactable = NextButton.interactable = true;

        // Disabling Prev at the first entry and Next at the last keeps the index arithmetic in the
        // click handlers inside the list.
        if (m_selectedVehicleIndex == 0) PrevButton.interactable = false;        
        else if (m_selectedVehicleIndex == CarSpawner.Instance.AllVehicles.Count - 1) NextButton.interactable = false;
    }

    public void PrevButtonClick()
    {
        SelectVehicle(CarSpawner.Instance.AllVehicles[m_selectedVehicleIndex - 1]);
    }

    public void NextButtonClick()
    {
        SelectVehicle(CarSpawner.Instance.AllVehicles[m_selectedVehicleIndex + 1]);
    }

    public void SelectVehicle(Car c)
    {
        CarSpawner.Instance.SelectedVehicle = c;
        // The car is spawned before the name is saved and the buttons are refreshed.
        CarSpawner.Instance.SpawnCar();

        ObscuredPrefs.SetString("SelectedVehicle", c.CarName);

        UpdateMenu();
    }
}
