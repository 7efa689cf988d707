/*
 * A passing animal that shows one of ten randomly chosen camel or horse clips and follows the
 * passer behaviour tree. A single sound job is shared by all camels through static fields: the
 * first camel to leave parking starts it and the last one to return stops it, with activeCount
 * tracking how many are out.
 */
using game.ee;
using game.ee.components;
using ni.ai.b3;
using ni.animation;
using ni.@async;
using ni.game.based.flash;
using ni.utils.math;
using UnityEngine;
using ni;

namespace game
{
    public class Camel : Person
    {
        /// <summary>
        /// The last entry, index 9, gets its own face offset in onCreated.
        /// </summary>
        private static readonly string[] prefabs = new string[]{
        "Prefabs/Units/Animals/Camel_1/Camel_1",
        "Prefabs/Units/Animals/Camel_2/Camel_2",
        "Prefabs/Units/Animals/Camel_3/Camel_3",
        "Prefabs/Units/Animals/Camel_4/Camel_4",
        "Prefabs/Units/Animals/Camel_5/Camel_5",
        "Prefabs/Units/Animals/Camel_6/Camel_6",
        "Prefabs/Units/Animals/Camel_7/Camel_7",
        "Prefabs/Units/Animals/Camel_8/Camel_8",
        "Prefabs/Units/Animals/Camel_9/Camel_9",
        "Prefabs/Units/Animals/Horse_warrior/Horse_warrior",};
        private int myIndex = 0;

        private static FunctionJob jobSound = null;
        private static int activeCount = 0;

        public Camel()
        {
            myIndex = NIMathUtils.rndInt() % prefabs.Length;
        }

        protected override void onCreated()
        {
            myFaceComponent.myFace = createObject<FlashMovieClip>();
            (myFaceComponent.myFace as FlashMovieClip).setFromResource(prefabs[myIndex]);
            (myFaceComponent.myFace as FlashMovieClip).setSequence("run");

            base.onCreated();



            if (myIndex == 9)
            {
                myFaceComponent.myFace.transform.localPosition = new Vector3(-0.5f, 0.89f, 0);
            }
            else
            {
                myFaceComponent.myFace.transform.localPosition = new Vector3(-0.74f, 1.11f, 0);
            }

        }

        public override void unParking(Vector3 position)
        {
            base.unParking(position);
            if (activeCount == 0)
            {
                // The delay parses as 10000 - ((20 * rnd) % 100); for rnd 7 that is 10000 - 40 =
                // 9960. Each repeat plays nothing when the roll is below 80, camel 1 for 80 to 89
                // and camel 2 for 90 and up.
                jobSound = Core.gameplayProcessor.queueJob(10000 - 20 * NIMathUtils.rndInt() % 100,
                        delegate
                        {
                            int value_rnd = NIMathUtils.rndInt() % 100;
                            if (value_rnd < 80) return;
                            if (value_rnd < 90)
                                Core.audioManager.playSound("camel 1", false, PredefinedSoundChannel.CAMELS);
                            else
                                Core.audioManager.playSound("camel 2", false, PredefinedSoundChannel.CAMELS);

                        },
                        "AddCamelSoundJob", true);
            }
            activeCount++;

        }

        public override void onBaseReturn()
        {
            activeCount--;
            if (activeCount == 0)
            {
                // The cancel is queued with delay 0 rather than done at once; jobSound keeps its
                // reference and is replaced on the next start.
                Core.gameplayProcessor.queueJob(0, delegate
                {
                    if (jobSound != null)
                        Core.gameplayProcessor.cancelJob(jobSound);
                }, "CamelSoundStop");
            }
            base.onBaseReturn();
        }

        protected override void onResetEvent()
        {
            base.onResetEvent();

            // Speed and behaviour tree are set again on every reset.
            myPathFollowerComponent.mySpeed = 0.35f / 60;

            Node btree = AIEngine.getBTree("passerBehaviour");
            this.setRootTask(btree);


        }


    }
}
