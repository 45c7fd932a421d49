/*
 * Pairs one objective's id and type with its icon and progress text.
 */
using UnityEngine;
using TMPro;

public class MissionObjectiveUI : MonoBehaviour
{
    public int ObjectiveId { get; set; }

    public MissionObjectiveType MissionObjectiveType { get; set; }

    public UISprite Icon;
    public TextMeshPro ProgText;
}
