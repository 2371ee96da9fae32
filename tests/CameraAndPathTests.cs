/*
 * Checks the camera helpers and the waypoint mover. Each test builds a scene holding just what one
 * script reads and opens it with OpenScene. It then steps time with Engine.Frame, Engine.Run or
 * RunUntil and reads what the script wrote. The GameTest constructor first resets the engine and
 * the game's static state, so no test depends on another.
 */
using Cinemachine;
using UnityEngine;
using UnityStandIn;
using Xunit;

public class CameraHelperTests : GameTest
{
    [Fact]
    public void ShakeSetsTheNoiseGainAndDropsItToZeroAfterItsTime()
    {
        CinemachineBasicMultiChannelPerlin noise = null;
        OpenScene("Level_1", () =>
        {
            var go = new GameObject("VirtualCamera");
            noise = go.AddComponent<CinemachineBasicMultiChannelPerlin>();
            go.AddComponent<CinemachineVirtualCamera>();
            go.AddComponent<CameraShake>();
        });
        // The shake sets gain 5 for 0.1 s. The check at 0.05 s falls inside that time, and the one
        // at 0.15 s falls after it.
        CameraShake.Instance.Camerashake(5, 0.1f);
        Engine.Run(0.05f);
        Assert.Equal(5, noise.m_AmplitudeGain);
        Engine.Run(0.1f);
        Assert.Equal(0, noise.m_AmplitudeGain);
    }

    [Fact]
    public void CopyCameraPropertiesCopiesProjectionAndClipping()
    {
        Camera from = null, to = null;
        OpenScene("Level_1", () =>
        {
            from = new GameObject("Main").AddComponent<Camera>();
            (from.orthographic, from.orthographicSize, from.sensorSize, from.farClipPlane, from.nearClipPlane) = (false, 7, new Vector2(10, 5), 50, 1);
            var go = new GameObject("Copy");
            to = go.AddComponent<Camera>();
            go.AddComponent<CopyCameraProperties>().copyCamera = from;
        });
        Engine.Frame();
        Assert.Equal((false, 7f, 10f, 5f, 50f, 1f), (to.orthographic, to.orthographicSize, to.sensorSize.x, to.sensorSize.y, to.farClipPlane, to.nearClipPlane));
    }

    [Fact]
    public void LookAroundPutsTheViewAFifthOfTheWayToTheMouse()
    {
        Transform view = null;
        OpenScene("Level_1", () =>
        {
            var look = new GameObject("Player").AddComponent<LookAround>();
            look.cameraForChangePos = new GameObject("Camera").AddComponent<Camera>();
            look.moveView = view = new GameObject("View").transform;
        });
        // The mouse sits 1080 pixels to the right of 960,540. After one frame the view is expected
        // at x 2, with y still 0.
        Engine.SetMouse(new Vector3(960 + 1080, 540, 0));
        Engine.Frame();
        Assert.Equal(2, view.position.x, 4);
        Assert.Equal(0, view.position.y, 4);
    }

    [Fact]
    public void OffCameraAfterStartSwitchesItsObjectOff()
    {
        GameObject go = null;
        OpenScene("Level_1", () => (go = new GameObject("Camera")).AddComponent<OffCameraAfterStart>());
        // The object is still active right after the scene opens, so the switch-off happens on the
        // first frame, not on load.
        Assert.True(go.activeSelf);
        Engine.Frame();
        Assert.False(go.activeSelf);
    }
}

public class FollowThePathTests : GameTest
{
    [Fact]
    public void VisitsEachWaypointInOrderAndStopsAtTheLast()
    {
        Transform mover = null, last = null;
        OpenScene("Level_1", () =>
        {
            Transform Point(float x, float y)
            {
                Transform t = new GameObject("Waypoint").transform;
                t.position = new Vector3(x, y, 0);
                return t;
            }
            var path = new GameObject("Mover").AddComponent<FollowThePath>();
            path.transform.position = new Vector3(5, 5, 0);
            // The waypoints are set by reflection, so a private field works too. The mover starts
            // at 5,5, away from every waypoint.
            SetField(path, "waypoints", new[] { Point(0, 0), Point(2, 0), last = Point(2, 2) });
            mover = path.transform;
        });
        // After one frame the mover already stands on the first waypoint rather than at its start.
        Engine.Frame();
        Assert.Equal(Vector3.zero, mover.position);
        Engine.Run(0.5f);
        // Half a second later, x lies between 0.8 and 1 on the leg toward 2,0, and y stays 0 along
        // that leg.
        Assert.InRange(mover.position.x, 0.8f, 1);
        Assert.Equal(0, mover.position.y);
        // The last waypoint must be reached within 1.6 s. A further second then shows the mover
        // stays there.
        RunUntil(() => mover.position == last.position, 1.6f);
        Engine.Run(1);
        Assert.Equal(last.position, mover.position);
    }
}
