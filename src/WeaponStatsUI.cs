/*
 * Holds the single progress bar reference for a weapon stats row.
 */
using System;

[Serializable]
public class WeaponStatsUI
{
    public UIProgressBar progresssBar;
}
