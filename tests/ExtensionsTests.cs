/*
 * Checks the LayerMask extensions: adding and removing layers by number and by name must set and
 * clear the same bits, and a mask of -1 includes layer 31.
 */
using UnityEngine;
using Xunit;

public class ExtensionsTests
{
	[Fact]
	public void LayersAreAddedAndRemovedByNumberAndByName()
	{
		LayerMask mask = 0;
		mask = mask.AddToMask(Constants.CONTROL_LAYER).AddToMask("EnvironmentLevel2");

		Assert.Equal(Constants.RAYCAST_COLLISION_MASK_CONTROL | (1 << Constants.ENVIRONMENTLEVEL2_LAYER), mask.value);
		Assert.True(mask.Includes(9));
		Assert.False(mask.Includes(8));

		mask = mask.RemoveFromMask("Control").RemoveFromMask(Constants.ENVIRONMENTLEVEL2_LAYER);
		Assert.Equal(0, mask.value);
		Assert.True(((LayerMask)(-1)).Includes(31));
	}
}
