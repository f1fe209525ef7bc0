/*
 * Each test adds one gameplay component to a fresh object through Live, wires its fields and child
 * objects by hand, then drives the host with EngineHost frames, seconds, messages and contacts and
 * checks what the component left behind. The results are read from plain state that the stubs
 * keep: transforms, Rigidbody velocity and spin, WheelCollider torque, CanvasGroup alpha, enabled
 * flags, recorded GUI labels and the loaded level name. Because the stub bodies feel no gravity,
 * drag or collisions, any change in velocity or spin that a test sees comes from the component's
 * own forces and torques.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// Components that the two scenes don't hold, with the objects they need made as a scene would.
public class ComponentTests : GameTest
{
    /// <summary>
    /// Creates an object named name, under parent when one is given, and returns the new T that
    /// AddComponent put on it, so a test gets the component and its object in one call.
    /// </summary>
    static T Live<T>(string name, GameObject parent = null) where T : Component, new()
    {
        return Make(name, parent).AddComponent<T>();
    }

    [Fact]
    public void FpsOverlayShowsFrameTimeAndRate()
    {
        Live<FPS>("Fps");
        // The expected label matches a frame of 1/60 s: 1000 / 60 ≈ 16.7 ms, shown with 60 fps.
        EngineHost.RunFrames(200);
        Assert.Contains("16.7 ms (60 fps)", EngineHost.GuiLabels);
    }

    [Fact]
    public void ScreenResolutionControllerScalesToTheScreen()
    {
        // Twice the stub's default screen of 800 by 480 in both directions, so the UI is expected
        // at scale 2 in x and y, with z left at 1.
        Screen.width = 1600;
        Screen.height = 960;
        ScreenResolutionController controller = Live<ScreenResolutionController>("Ui");
        EngineHost.Frame();
        Assert.Equal(new Vector3(2, 2, 1), controller.transform.localScale);
    }

    [Fact]
    public void AnimationControllerFadesCanvasGroupsOutAndIn()
    {
        AnimationController controller = Live<AnimationController>("Fader");
        controller.animStep = 0.25f;
        controller.canvasGroupArr = new[] { Live<CanvasGroup>("A", controller.gameObject), Live<CanvasGroup>("B", controller.gameObject) };
        controller.StartFadeAnimation(AnimationController.AnimationType.FadeOut);
        // Six frames are more than the four steps of 0.25 that separate alpha 1 from alpha 0.
        EngineHost.RunFrames(6);
        Assert.Equal(0, controller.canvasGroupArr[1].alpha);
        Assert.False(Shown("A") || controller.canvasGroupArr[0].interactable);
        controller.StartFadeAnimation(AnimationController.AnimationType.FadeIn);
        EngineHost.RunFrames(6);
        Assert.Equal(1, controller.canvasGroupArr[1].alpha);
        Assert.True(Shown("A") && controller.canvasGroupArr[0].interactable);
    }

    [Fact]
    public void TwoDRendererHandlerShowsOnlyCellsInRange()
    {
        TwoDRendererHandler handler = Live<TwoDRendererHandler>("List");
        handler.minPos = -5;
        handler.maxPos = 5;
        GameObject near = Make("Near"), far = Make("Far");
        // The range is -5 to 5, so Near at x 0 lies inside it and Far at x 8 lies outside.
        far.transform.position = new Vector3(8, 0, 0);
        // The Image sits on a child of Near, not on Near itself, so the check below has to search
        // the children.
        Live<UnityEngine.UI.Image>("Image", Make("Child", near));
        Live<UnityEngine.UI.Text>("Label", far);
        handler.cellsArray = new[] { near, far };
        EngineHost.Frame();
        Assert.True(near.GetComponentsInChildren<UnityEngine.UI.Image>()[0].enabled);
        Assert.False(far.GetComponentsInChildren<UnityEngine.UI.Text>()[0].enabled);
    }

    [Fact]
    public void BelvanorScriptTurnsItsCubesADegreeAFrame()
    {
        BelvanorScript script = Live<BelvanorScript>("Spinner");
        script.cubeArr = new[] { Make("Cube") };
        EngineHost.RunFrames(30);
        // One degree in each of 30 frames gives z = 30, compared to three decimal places.
        Assert.Equal(30, script.cubeArr[0].transform.eulerAngles.z, 3);
    }

    [Fact]
    public void TerrainHandlerSwapsMeshCollidersForVisibilityControl()
    {
        // The hierarchy Terrain, TerrainManager, Piece, then Top, Edge and Fill gives the handler
        // the same nesting as a scene terrain.
        GameObject terrain = Make("Terrain");
        GameObject piece = Make("Piece", Make("TerrainManager", terrain));
        GameObject top = Make("Top", piece), edge = Make("Edge", piece), fill = Make("Fill", piece);
        top.AddComponent<MeshCollider>();
        edge.AddComponent<MeshCollider>();
        terrain.AddComponent<GameTerrainHandler>();
        EngineHost.RunFrames(3);
        Assert.Null(top.GetComponent<MeshCollider>());
        Assert.Null(edge.GetComponent<MeshCollider>());
        Assert.NotNull(edge.GetComponent<ObjectRendererController>());
        // The visibility messages are sent by hand. Fill gains its collider at once, while the
        // removal is checked only after one more frame.
        edge.SendMessage("OnBecameVisible", null);
        Assert.NotNull(fill.GetComponent<MeshCollider>());
        edge.SendMessage("OnBecameInvisible", null);
        EngineHost.Frame();
        Assert.Null(fill.GetComponent<MeshCollider>());
    }

    [Fact]
    public void PebblesAreThrownAlongTheTerrain()
    {
        GameObject pebble = Make("PebbleTemplate");
        pebble.AddComponent<Rigidbody2D>();
        pebble.SetActive(false);
        PebblesGeneratorHandler handler = Live<PebblesGeneratorHandler>("Pebbles");
        handler.pebble = pebble;
        EngineHost.Frame();
        handler.GeneratePebble(new Vector2(0, 10));
        GameObject[] pebbles = EngineHost.SceneObjects.Where(g => g.name == "Pebble").ToArray();
        Assert.Equal(Enumerable.Range(1, 10).Select(i => 20f * i), pebbles.Select(p => p.transform.position.x));
        Assert.All(pebbles, p => Assert.True(p.activeSelf && p.transform.position.y == 410));
        // A force added once in a 1/60 s frame raises velocity by force / 60, so multiplying by 60
        // recovers a horizontal force between about 100 and 200.
        Assert.All(pebbles, p => Assert.InRange(System.Math.Abs(p.GetComponent<Rigidbody2D>().velocity.x * 60), 99.9f, 200));
    }

    [Fact]
    public void CarController1DrivesGroundedWheelsAndAppliesNitro()
    {
        CarController1 car = Live<CarController1>("Car");
        car.body = Make("Body", car.gameObject).transform;
        Rigidbody body = car.body.gameObject.AddComponent<Rigidbody>();
        car.wheelColliderArr = Enumerable.Range(0, 4).Select(i => Live<WheelCollider>("Wheel" + i, car.gameObject)).ToArray();
        // Sprite 1 is expected to follow wheel 2, so it should end at x = 3.
        car.wheelColliderArr[2].transform.localPosition = new Vector3(3, 0, 0);
        car.wheelSpriteArr = new[] { Make("Sprite0").transform, Make("Sprite1").transform };
        car.wheelColliderArr[0].isGrounded = true;
        EngineHost.Frame();
        Assert.Equal(4, body.maxAngularVelocity);
        // Only wheel 0 is grounded, so it alone gets motor torque (500), and wheel 1 keeps 0.
        Assert.Equal(500, car.wheelColliderArr[0].motorTorque, 3);
        Assert.Equal(0, car.wheelColliderArr[1].motorTorque);
        Assert.Equal(3, car.wheelSpriteArr[1].position.x);
        car.OnAccel();
        EngineHost.Frame();
        // Accelerating adds spin until it reaches the stub's limit, maxAngularVelocity, here 4.
        Assert.Equal(4, body.angularVelocity.z, 3);
        car.StartCoroutine(car.AssignNosThrustValue(1));
        EngineHost.RunFrames(60);
        Assert.True(body.velocity.x > 10);
        EngineHost.RunSeconds(4);
        float pushed = body.velocity.x;
        EngineHost.RunFrames(30);
        // The boost has ended by now, and with no drag in the stub nothing else changes the
        // velocity, so it must stay exactly as it was.
        Assert.Equal(pushed, body.velocity.x);
        // With the body turned 90°, the boost is expected to push along world y and leave x at 0.
        car.body.Rotate(0, 0, 90);
        body.velocity = Vector3.zero;
        car.StartCoroutine(car.AssignNosThrustValue(1));
        EngineHost.RunFrames(10);
        Assert.True(body.velocity.y > 1);
        Assert.Equal(0, body.velocity.x, 3);
    }

    [Fact]
    public void CarController2LocksWheelsToBrakeAndReversesWhenSlow()
    {
        CarController2 car = Live<CarController2>("Car");
        car.body = Live<Rigidbody>("Body", car.gameObject).transform;
        car.transCenterOfMass = Make("Centre", car.body.gameObject).transform;
        car.hingeFront = Live<Rigidbody>("Front", car.gameObject).transform;
        car.hingeBack = Live<Rigidbody>("Back", car.gameObject).transform;
        car.hingeFront.gameObject.AddComponent<CollisionHandler>();
        car.hingeBack.gameObject.AddComponent<CollisionHandler>();
        EngineHost.Frame();
        Assert.Equal(2, car.body.GetComponent<Rigidbody>().maxAngularVelocity);
        car.body.Rotate(0, 0, 90);
        EngineHost.Collide(car.hingeFront.gameObject, car.gameObject, true);
        car.OnAccel();
        EngineHost.Frame();
        // The grounded front hinge turns at -20, while the body's spin is held at its limit of 2.
        Assert.Equal(-20, car.hingeFront.GetComponent<Rigidbody>().angularVelocity.z, 3);
        Assert.Equal(2, car.body.GetComponent<Rigidbody>().angularVelocity.z, 3);
        Assert.True(car.body.GetComponent<Rigidbody>().velocity.y > 0);
        Assert.Equal(0, car.body.GetComponent<Rigidbody>().velocity.x, 3);
        car.body.GetComponent<Rigidbody>().velocity = new Vector3(1, 0, 0);
        car.OnBrake();
        // While the car still moves forward at 1, braking freezes the back hinge's rotation. At
        // rest, braking frees it again, which lets the car reverse.
        Assert.Equal(RigidbodyConstraints.FreezeRotationZ, car.hingeBack.GetComponent<Rigidbody>().constraints);
        car.body.GetComponent<Rigidbody>().velocity = Vector3.zero;
        car.OnBrake();
        Assert.Equal(RigidbodyConstraints.None, car.hingeBack.GetComponent<Rigidbody>().constraints);
        car.OnLeaveAccel();
        car.OnLeaveBrake();
        float spin = car.hingeFront.GetComponent<Rigidbody>().angularVelocity.z;
        EngineHost.Frame();
        // With both pedals released, the next frame adds no torque to the front hinge, so its spin
        // stays the same.
        Assert.Equal(spin, car.hingeFront.GetComponent<Rigidbody>().angularVelocity.z);
    }

    [Fact]
    public void SceneManagerSwitchesScenesAndSurvivesTheSwitch()
    {
        DalrorenSceneManager manager = Live<DalrorenSceneManager>("DalrorenSceneManager");
        manager.GameObjToDestroy = Find("SceneRoot");
        EngineHost.Frame();
        manager.StartCoroutine(manager.SwitchScene("HillTerrain2D", "MainMenuScene"));
        EngineHost.RunFrames(3);
        Assert.False(Shown("MainMenuPanel"));
        // Three frames let the scene switch finish. The menu panel is gone, while the game panel
        // and the manager object remain.
        Assert.True(Shown("GamePanel") && Shown("DalrorenSceneManager"));
        Assert.Equal("HillTerrain2D", Application.loadedLevelName);
    }
}
