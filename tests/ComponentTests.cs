/*
 * Checks single components in two ways: built on a bare GameObject and driven with Engine.Frame
 * and Engine.Run, or found in the running game after a guest signs in and host commands are
 * issued. Each test sets up state and lets simulated time pass. It then reads the component's
 * fields, its text, its pixels or the number of live objects.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The scene components whose rules can break: triangulation, paging, the counting text, the hole
// in an image, the timer and the pool of tap effects.
public class ComponentTests : GameTest
{
	/// <summary>
	/// Half the cross product of b−a and c−a, which is negative when a, b, c run clockwise with y
	/// up; for (0,0), (0,2), (2,0) it gives (0·0 − 2·2)/2 = −2.
	/// </summary>
	static float SignedArea(Vector2[] points, int a, int b, int c)
	{
		return ((points[b].x - points[a].x) * (points[c].y - points[a].y) - (points[c].x - points[a].x) * (points[b].y - points[a].y)) / 2;
	}

	[Fact]
	public void TheTriangulatorClipsEarsOfAConcavePolygonInEitherWindingIntoClockwiseTriangles()
	{
		// An L shape, a 2 by 2 square without its top right unit square, area 3, listed
		// counterclockwise; the reversed copy runs clockwise.
		Vector2[] shape = { new Vector2(0, 0), new Vector2(2, 0), new Vector2(2, 1), new Vector2(1, 1), new Vector2(1, 2), new Vector2(0, 2) };
		foreach (Vector2[] points in new[] { shape, shape.Reverse().ToArray() })
		{
			int[] indices = new Triangulator(points).Triangulate();
			// Six corners give four triangles of three indices each.
			Assert.Equal(12, indices.Length);
			float[] areas = Enumerable.Range(0, 4).Select(t => SignedArea(points, indices[3 * t], indices[3 * t + 1], indices[3 * t + 2])).ToArray();
			Assert.All(areas, area => Assert.True(area < 0));
			// The triangles cover the shape exactly once, so their signed areas add to −3,
			// compared to three decimals.
			Assert.Equal(-3f, areas.Sum(), 3);
		}
		// Two points make no polygon, so no indices come back.
		Assert.Empty(new Triangulator(new[] { Vector2.zero, Vector2.one }).Triangulate());
	}

	[Fact]
	public void ThePagerSnapsToTheNearestPageWhenUntouchedAndAnimatesToAChosenOne()
	{
		this.SignInAsGuest("Alice");
		PagingScript paging = Live<PagingScript>()[0];
		ScrollRect scroll = paging.GetComponent<ScrollRect>();

		// The two pages sit at 0 and 1, so 0.6 is nearest the second page, index 1.
		scroll.horizontalNormalizedPosition = 0.6f;
		Run("wait 1");
		Assert.Equal(1, paging.index);
		Assert.Equal(1f, scroll.horizontalNormalizedPosition);
		// A position past the middle, 0.9, also snaps to 1.
		scroll.horizontalNormalizedPosition = 0.9f;
		Run("wait 1");
		Assert.Equal(1f, scroll.horizontalNormalizedPosition);

		scroll.horizontalNormalizedPosition = 0.4f;
		// One frame after a tap the position has not moved; the snap to page 0, the nearer one for
		// 0.4, comes within the following second.
		Engine.Tap(paging.gameObject, Vector2.zero);
		Engine.Frame();
		Assert.Equal(0.4f, scroll.horizontalNormalizedPosition);
		Run("wait 1");
		Assert.Equal(0, paging.index);
		Assert.Equal(0f, scroll.horizontalNormalizedPosition);

		// OnStat chooses the second page; within half a second the pager is there and the screen
		// reports page 2 of 2.
		Assert.Contains("paging [page 2 of 2]", Run("press ProfileUIScript.OnStat", "wait 0.5"));
		Assert.Equal(1f, scroll.horizontalNormalizedPosition);
	}

	[Fact]
	public void TheCountingTextReachesItsTargetInTwoSecondsAndHoldsIt()
	{
		GameObject go = new GameObject("count");
		go.AddComponent<Text>();
		AnimatedTextScript count = go.AddComponent<AnimatedTextScript>();
		// Counts from 1000 to 1016; the frame gives both new components their first frame before
		// the animation starts.
		count.SetStartValue(1000);
		count.TargetValue = 1016;
		Engine.Frame();
		count.StartAnimation();
		Engine.Run(1f);
		// Halfway through the two seconds the value is near 1008, the midpoint of 1000 and 1016;
		// the range allows for frame steps.
		Assert.InRange(long.Parse(go.GetComponent<Text>().text), 1007, 1009);
		Engine.Run(1.5f);
		// Half a second past the end the text still shows the target exactly.
		Assert.Equal("1016", go.GetComponent<Text>().text);
	}

	[Fact]
	public void AHoleMakesOnlyItsOwnPixelsOfTheImageTransparent()
	{
		GameObject go = new GameObject("hole");
		HoleInImage hole = go.AddComponent<HoleInImage>();
		hole.image = go.AddComponent<RawImage>();
		// A 522 by 522 opaque red photo, and a 512 by 512 mask whose only white pixel is index 0.
		Texture2D photo = new Texture2D(522, 522);
		photo.SetPixels(Enumerable.Repeat(Color.red, 522 * 522).ToArray());
		hole.image.texture = photo;
		hole.holeTex = new Texture2D(512, 512);
		hole.holeTex.SetPixels(Enumerable.Range(0, 512 * 512).Select(i => i == 0 ? Color.white : Color.black).ToArray());
		Engine.Frame();
		// The photo pixel under the mask's white pixel keeps its red but gets alpha 0, while the
		// pixel beside it stays opaque red.
		Assert.Equal(new Color(1, 0, 0, 0), photo.GetPixel(10, 10));
		Assert.Equal(Color.red, photo.GetPixel(11, 10));
	}

	[Fact]
	public void TheTimerCountsDownFromTheSecondsItIsGiven()
	{
		GameObject go = new GameObject("timer");
		TimerUI timer = go.AddComponent<TimerUI>();
		timer.txtTime = go.AddComponent<Text>();
		Engine.Frame();
		// The text shows the full count at once, before any frame passes.
		timer.StartCountDown(30);
		Assert.Equal("30", timer.txtTime.text);
	}

	[Fact]
	public void ATapShowsOneOfFiveEffectsThereAndASixthAtOnceShowsNone()
	{
		this.SignInAsGuest("Alice");
		Run("press ProfileUIScript.OnStartSingleGame", "wait 4");
		GameObject piece = Live<BoardPiece>()[0].gameObject;
		// Six taps one frame apart, at x 100 to 105.
		for (int tap = 0; tap < 6; tap++)
		{
			Engine.Tap(piece, new Vector2(100 + tap, 200));
			Engine.Frame();
		}
		DismissScript[] shown = Live<DismissScript>();
		// Only five effects show: the fifth tap's, at x 104, is the last, and the sixth tap, at
		// 105, got none.
		Assert.Equal(5, shown.Length);
		Assert.Equal(new Vector3(104, 200, 0), shown.Last().transform.position);
		Assert.All(shown, effect => Assert.True(effect.GetComponent<AudioSource>().isPlaying));

		Run("wait 1");
		// After a second every effect has dismissed itself, and a new tap shows one again, so
		// dismissed effects can be used again.
		Assert.Empty(Live<DismissScript>());
		Engine.Tap(piece, new Vector2(50, 60));
		Engine.Frame();
		Assert.Single(Live<DismissScript>());
	}
}
