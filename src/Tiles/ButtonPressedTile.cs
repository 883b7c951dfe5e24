/*
 * Pressed state of a floor button: leaving it, or a box being pushed off it, swaps back to the
 * unpressed tile and toggles the door at the button's linked target cell.
 */
using UnityEngine;
using Singletons;

namespace Tiles
{
	[CreateAssetMenu(menuName = "Syrano/ButtonPressedTile", fileName = "ButtonPressedTile")]
	public class ButtonPressedTile : BasicTile
	{
		[SerializeField] private ButtonTile buttonTile = default;
		[SerializeField] private AudioClip buttonReleasedSound = default;
		public override void OnExit(Vector3Int position, Vector3Int direction)
		{
			Release(position);
		}

		public void Release(Vector3Int position)
		{
			GameplayStatics.Instance.PlayOneShot(buttonReleasedSound, 1f);

			var currentMap = MapController.Current;

			currentMap.SetFloorTile(position, buttonTile);
			
			var targetPosition = currentMap.GetTargetPosition(position);

			if (!targetPosition.HasValue)
			{
				// The floor has already reverted at this point; only the door toggle is skipped.
				Debug.LogError($"no target for {position}");
				return;
			}

			var pos = targetPosition.Value;
			(currentMap.GetObjectsTile(pos) as DoorTile)?.Toggle(pos);
		}
	}
}
