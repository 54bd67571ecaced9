using UnityEngine;

//все игровые локации
public enum Location
{
    MainMenu,
    Garage,
    Loading,
    Pause,
    MissionEnd,
    InGame
}

//типы рекламы
public enum Ads
{
	UnityAds, //Unity
	AdColony, //AdColony
	Chartboost //Chartboost

    
}

//игровые треки
public enum GameLevel
{	
	Bamboo, Desert, Forest, Snow
}



//direction on level track
//направление на игровом треке относительно стартовой точки
public enum GameDirection
{
	/// <summary>
	/// FF is 0, so an unassigned GameDirection field starts as FF.
	/// </summary>
	FF, RF, RR, FR
}

//рыночные площадки
public enum Market
{
    GooglePlay, Amazon, AppStore
}

//тип управления машиной
public enum ControlType
{
    Accelerometer, Buttons
}

//в каком режиме проходится игра
public enum GameMode
{
    FreeRide, Arcade
}

//на какой полосе находится машина трафика
public enum RoadLine
{
    /// <summary>
    /// Left is 0 and is the value of an unassigned RoadLine.
    /// </summary>
    Left, Right
}
