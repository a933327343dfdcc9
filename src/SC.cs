/// <summary>
/// Holds one static reference per manager so any script can reach that manager through this class
/// instead of looking it up in the scene. Every field starts null, and reading one before something
/// assigns it yields null.
/// </summary>
public static class SC {

	public static CameraManager cameraManager;
	public static HouseManager houseManager;
	public static MaterialManager materialManager;
	public static HumanManager humanManager;
	public static MenuManager menuManager;
	public static EditElementManager editElementManager;
	public static ScrollManger scrollManger;
	public static CustomersManager customersManger;
	public static SaveManager saveManager;
	public static PopUpManager popUpManager;
	public static MaterialGenerator materialGenerator;
	public static StorageManager storageManager;
	public static DeliveryManager deliverManager;
	public static QuestManager questManager;
	public static ParticlesManager particleManager;
	public static AnimationsManager animationsManager;
	public static ScreenShotManager screenShotManager;
	public static CarsManager carsManager;
	public static TutorialManager tutorialManager;

}
