/*
 * Serializable pair of level and score; the two-argument constructor leaves a field at 0 for
 * out-of-range input, e.g. Score(0, -5) gives level 0 and score 0.
 */
using System;
using UnityEngine;

[Serializable]
public class Score
{
	[SerializeField]
	public int level;
	[SerializeField]
	public int score;

	public Score(int level_, int score_)
	{
		if(level_ > 0)
		level = level_;
		if(score_ >= 0)
		score = score_;
	}

	public Score()
	{
        level = 0;
        score = 0;
    }

    public string DebugString()
    {
        return "Level: " + level + "   |   Score: " + score + "\n";
    }
}
