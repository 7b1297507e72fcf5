using UnityEngine;

public enum TutorialState
{
	None, //begin
	GetFood, //Get Food with Alpha
	DepositFood,//Use the Depositor with Alpha
	PlaceTower,//Alphas - Place the tower
	ConstructTower,//Right click to Build on the Tower
	WaitForNight,//Show yellow arrow above day night thing
	ReviveSettlers,//Right click to revive Alpha And Gamma
	GoToLever,//Heal Gamma to 50%, then head over to point at the arrow above the elevator lever, and click the lever.
	GoToJungle,//Click the arrow below the elevator, once its exceeded the warning level, travel to the jungle.
	Finished//none


}
