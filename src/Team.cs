/*
 * Holds a team's number, sprite, skin and score; each GetScore adds 50.
 */
using UnityEngine;

public class Team 
{
	public int number;
	public int score;
	public Sprite teamSprite;
	public int skinIndex;

	public void GetScore()
	{
		score += 50;
	}


}
