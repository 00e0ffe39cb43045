using EVP;
using UnityEngine;
using StandIn;
using Xunit;

namespace Game.Tests
{
    // J18: an AI car follows its waypoints, waits at a red light and behind an obstacle.
    public class J18TrafficTests : GameTest
    {
        static USR_Waypoint Waypoint(float z)
        {
            var go = new GameObject("Waypoint" + z);
            go.layer = LayerMask.NameToLayer("Ignore Raycast");
            go.transform.position = new Vector3(0f, 0f, z);
            USR_Waypoint w = go.AddComponent<USR_Waypoint>();
            go.GetComponent<SphereCollider>().isTrigger = true;
            go.GetComponent<SphereCollider>().radius = 1f;
            return w;
        }

        static USR_AICar Car()
        {
            var car = new GameObject("AICar");
            car.AddComponent<Rigidbody>();
            car.AddComponent<BoxCollider>().size = new Vector3(2f, 1.5f, 4f);
            car.AddComponent<VehicleController>();
            var sensorObj = new GameObject("Sensor");
            sensorObj.transform.SetParent(car.transform, false);
            BoxCollider sensorBox = sensorObj.AddComponent<BoxCollider>();
            sensorBox.isTrigger = true;
            sensorBox.center = new Vector3(0f, 0f, 6f);
            sensorBox.size = new Vector3(2f, 1f, 10f);
            var trackerObj = new GameObject("Tracker");
            trackerObj.transform.SetParent(car.transform, false);
            USR_AICar ai = car.AddComponent<USR_AICar>();
            ai.tracker = trackerObj.AddComponent<USR_WaypointTracker>();
            ai.obstacleSensor = sensorObj.AddComponent<USR_AICarObstacleSensor>();
            return ai;
        }

        [Fact]
        public void CarFollowsWaypointsStopsAtRedLightAndObstacle()
        {
            USR_Waypoint w1 = Waypoint(30f), w2 = Waypoint(60f), w3 = Waypoint(90f);
            w1.NextWaypoints.Add(w2);
            w2.NextWaypoints.Add(w3);
            w3.NextWaypoints.Add(w1);

            // The car's lane light is in group 2: red while group 1 has its first 10 s.
            var group = new GameObject("Crossing").AddComponent<USR_TrafficLightGroup>();
            var lightObj = new GameObject("Light");
            lightObj.transform.SetParent(group.transform, false);
            lightObj.transform.position = new Vector3(0f, 0f, 20f);
            lightObj.AddComponent<BoxCollider>().size = new Vector3(6f, 2f, 1f);
            var red = new GameObject("Red");
            var green = new GameObject("Green");
            USR_TrafficLight light = lightObj.AddComponent<USR_TrafficLight>();
            light.redLights = new[] { red };
            light.greenLights = new[] { green };
            light.orangeLights = light.greenLightsWalk = light.redLightsWalk = new GameObject[0];
            group.trafficLightsGroup2.Add(light);

            // Before it, a crossing whose light is in group 1 (on while orange the first 2 s): the
            // car meets it first and keeps to group 1 only for the sensor's memory time.
            var groupA = new GameObject("CrossingA").AddComponent<USR_TrafficLightGroup>();
            var lightA = new GameObject("LightA");
            lightA.transform.SetParent(groupA.transform, false);
            lightA.transform.position = new Vector3(0f, 0f, -55f);
            lightA.AddComponent<BoxCollider>().size = new Vector3(6f, 2f, 1f);
            USR_TrafficLight tlA = lightA.AddComponent<USR_TrafficLight>();
            tlA.redLights = tlA.greenLights = tlA.orangeLights = tlA.greenLightsWalk = tlA.redLightsWalk = new GameObject[0];
            groupA.trafficLightsGroup1.Add(tlA);

            var obstacle = new GameObject("Pedestrian");
            obstacle.transform.position = new Vector3(0f, 0f, 75f);
            obstacle.AddComponent<BoxCollider>();

            USR_AICar ai = Car();
            ai.tracker.waypointTarget = w1;
            ai.transform.position = new Vector3(0f, 0f, -60f);
            VehicleController vc = ai.GetComponent<VehicleController>();

            Host.RunSeconds(10f);
            Assert.True(red.activeSelf);
            Assert.False(green.activeSelf);
            float waitZ = ai.transform.position.z;
            Assert.InRange(waitZ, 5f, 19f);
            Assert.True(vc.speed < 0.1f);
            Assert.Equal(1f, vc.brakeInput);

            // Group 2 turns green 2 s after the switch at 10 s; the light's collider goes off and the
            // sensor forgets the light at its next refresh.
            Host.RunSeconds(6f);
            Assert.True(green.activeSelf);
            Assert.True(ai.transform.position.z > 40f);

            // Stopped behind the pedestrian, then on again once the pedestrian has gone.
            Host.RunSeconds(6f);
            float stopZ = ai.transform.position.z;
            Assert.InRange(stopZ, 60f, 74f);
            Assert.True(vc.speed < 0.1f);
            // Past w2 the next leg turns back to w1: the car is capped at its slow 25 km/h.
            Assert.Same(w3, ai.tracker.waypointTarget);
            Assert.True(ai.tracker.slowWaypoint);
            Assert.Equal(25f / 3.6f, vc.maxSpeedForward, 3);
            obstacle.SetActive(false);
            Host.RunSeconds(5f);
            Assert.True(ai.transform.position.z > 85f);
            Assert.Same(w1, ai.tracker.waypointTarget);
            Assert.Equal(w1.transform.position, ai.tracker.transform.position);
        }

        [Fact]
        public void CarStopsBehindAnObstacleOnAnyOtherLayer()
        {
            USR_Waypoint w1 = Waypoint(30f), w2 = Waypoint(60f);
            w1.NextWaypoints.Add(w2);
            w2.NextWaypoints.Add(w1);

            // Layer 3 shares a bit with Ignore Raycast (2) but is not it.
            var obstacle = new GameObject("Pedestrian");
            obstacle.layer = 3;
            obstacle.transform.position = new Vector3(0f, 0f, 20f);
            obstacle.AddComponent<BoxCollider>();

            USR_AICar ai = Car();
            ai.tracker.waypointTarget = w1;
            Host.RunSeconds(6f);
            Assert.InRange(ai.transform.position.z, 5f, 19f);
            Assert.True(ai.GetComponent<VehicleController>().speed < 0.1f);
        }
    }
}
