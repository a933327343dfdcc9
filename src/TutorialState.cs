/// <summary>
/// Orders the tutorial steps from the welcome step to finished.
/// </summary>
public enum TutorialState
{
	Wellcome,
	Move,
	Rotate,
	Zoom,
	SetRack,
	DesignCloth,
	FinishQuest,
	OrderClothes,
	SetOnRack,
	CollectMoney,
	ShowEndMessage,
	Finished
}
