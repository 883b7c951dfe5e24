/*
 * Unpressed floor button: entering it, or a box being pushed onto it, swaps in the pressed tile
 * and toggles the door at the button's linked target cell.
 */
using UnityEngine;
using Singletons;
using UnityEngine.Events;

namespace Tiles
{
	[CreateAssetMenu(menuName = "Syrano/ButtonTile", fileName = "ButtonTile")]
	public class ButtonTile : BasicTile
	{
		[SerializeField] private ButtonPressedTile buttonPressedTile = default;
		[SerializeField] private AudioClip buttonPressedSound = default;
		
		public override void OnEnter(Vector3Int position, Vector3Int direction)
		{
			Press(position);
		}

		public void Press(Vector3Int position)
		{	
			GameplayStatics.Instance.PlayOneShot(buttonPressedSound, 1f);

			var currentMap = MapController.Current;

			currentMap.SetFloorTile(position, buttonPressedTile);
			
			var targetPosition = currentMap.GetTargetPosition(position);

			if (!targetPosition.HasValue)
			{
				// The pressed tile is already in place here; only the door toggle is skipped.
				Debug.LogError($"no target for {position}");
				return;
			}

			var pos = targetPosition.Value;
			(currentMap.GetObjectsTile(pos) as DoorTile)?.Toggle(pos);
		}
	}
}
