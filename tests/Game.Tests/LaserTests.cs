/*
 * Checks the mesh LaserRenderer builds along its points and the trail LaserTailRenderer leaves
 * behind a moving laser. Laser and the tail set-up create the GameObject inactive and fill its
 * fields before activating it, so the component's activation code already sees those values. Each
 * mesh is read from MeshFilter.sharedMesh after frames run.
 */
using PriraRa;
using UnityEngine;
using Xunit;

public class LaserTests : EngineTest
{
	static LaserRenderer Laser(params Vector3[] positions)
	{
		GameObject go = new GameObject("laser");
		go.SetActive(false);
		LaserRenderer laser = go.AddComponent<LaserRenderer>();
		laser.positions = positions;
		go.SetActive(true);
		return laser;
	}

	[Fact]
	public void LaserBuildsAStripAlongItsPointsAndFadesIn()
	{
		LaserRenderer laser = Laser(new Vector3(0, 0), new Vector3(2, 0), new Vector3(2, 3));
		Mesh mesh = laser.GetComponent<MeshFilter>().sharedMesh;

		// Three points give six vertices, two per point, and two segments give 2 × 2 triangles × 3
		// = 12 indices.
		Assert.Equal(6, mesh.vertexCount);
		Assert.Equal(12, mesh.triangles.Length);
		// The strip starts 0.05 to each side of the line and transparent; after 61 frames it is
		// 0.1 wide and fully white.
		Assert.True(new Vector3(0, 0.05f) == mesh.vertices[0]);
		// uv.x runs along the path's length: vertex 4 belongs to the third point, 2 + 3 = 5 units
		// from the start.
		Assert.Equal(5f, mesh.uv[4].x, 4);
		Assert.Equal(0f, mesh.colors[0].a);

		Player.Run(61);
		Assert.True(new Vector3(0, 0.1f) == mesh.vertices[0]);
		Assert.Equal(Color.white, mesh.colors[0]);
	}

	[Fact]
	public void LaserWithFewerThanTwoPointsEmptiesItsMesh()
	{
		LaserRenderer laser = Laser(Vector3.zero, Vector3.up);
		Mesh mesh = laser.GetComponent<MeshFilter>().sharedMesh;

		// Fewer than two points leave the mesh with no vertices and no triangles after a frame.
		laser.SetPositions(new[] { Vector3.zero });
		Player.Frame();

		Assert.Equal(0, mesh.vertexCount);
		Assert.Empty(mesh.triangles);
	}

	[Fact]
	public void TailLeavesATrailOfRecentSnapshotsBehindAMovingLaser()
	{
		LaserRenderer laser = Laser(Vector3.zero, Vector3.up);
		GameObject go = new GameObject("tail");
		go.SetActive(false);
		LaserTailRenderer tail = go.AddComponent<LaserTailRenderer>();
		tail.laser = laser;
		tail.durTime = 0.5f;
		go.SetActive(true);

		for (int i = 0; i < 60; i++)
		{
			// The tail moves one unit in x each frame for 60 frames.
			go.transform.position = new Vector3(i, 0);
			Player.Frame();
		}

		// Only the last half second, 30 frames, stays: the oldest snapshot lies 30 units behind.
		Mesh mesh = go.GetComponent<MeshFilter>().sharedMesh;
		// The vertices are relative to the tail, so the oldest kept snapshot lies at -30. It sits
		// at the far end of the uv range, 1.
		Assert.Equal(-30f, mesh.vertices[0].x, 0);
		Assert.Equal(1f, mesh.uv[0].x, 1);
		// The newest snapshot sits at the tail's own position, so the laser's end point (0,1)
		// appears unshifted.
		Assert.Contains(new Vector3(0, 1, 0), mesh.vertices);
	}
}
