using System.Linq;
using UnityEngine;
using Xunit;

public class StageTests : GameTest
{
    [Fact]
    public void KeyDoor_ThreeKeysOpenDoorOne()
    {
        var player = Make("Sprite", tag: "Player");
        var doorObject = Make("KeyDoor");
        var door = doorObject.AddComponent<KeyDoor>();
        door.KeyDoorID = 1;
        door.door = Make("Door", new Vector3(10, 2, 0));
        door.doorSlideSfx = doorObject.AddComponent<AudioSource>();
        door.sfx_doorSlide = new AudioClip("slide");
        door.sfx_doorCompleted = new AudioClip("completed");
        var keys = Enumerable.Range(0, 3).Select(i =>
        {
            var key = Make("Key" + i).AddComponent<KeyDoorSwitch>();
            key.keyDoorSfx = key.gameObject.AddComponent<AudioSource>();
            return key;
        }).ToList();
        Host.Frame();

        Touch(keys[0].gameObject, player);
        Touch(keys[0].gameObject, player);
        Touch(keys[1].gameObject, player);
        Host.Run(1f);
        Assert.Equal(2f, door.door.transform.position.y);

        Touch(keys[2].gameObject, player);
        Host.Run(1f);
        Assert.InRange(door.door.transform.position.y, 2.5f, 3.5f);
        Host.Run(6f);
        Assert.True(keys.All(k => k == null));
        Assert.InRange(door.door.transform.position.y, 6f, 6.05f);
        Assert.Equal(new[] { "slide", "completed" }, door.doorSlideSfx.played.Select(c => c.name));
    }
}
