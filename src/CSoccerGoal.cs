/*
 * An empty goal type with no fields or behavior.
 */
using UnityEngine;


public class CSoccerGoal {

}
