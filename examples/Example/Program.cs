/*
 * Walks through three parts of the BrilaTix library in turn and prints what each one gives back.
 * First it splits a shell's star layer into two further star layers. Then it writes a show project
 * to a temporary XML file and reads it back into a fresh project. Last, it loads a particle
 * library from an XML file beside the executable.
 */
using System;
using System.IO;
using BrilaTix;
using BrilaTix.VisualCreator;

namespace Example
{
    class Program
    {
        static void Main()
        {
            Shell shell = new Shell();
            shell.Name = "Two-tone peony";
            // NewLayer's result goes straight to GetLayer, and the as cast yields null if that
            // layer is not a StarLayer, so the next line would then throw.
            StarLayer star = shell.GetLayer(shell.NewLayer(0, (int)COMPONENT_KIND.STAR)) as StarLayer;
            star.particleCount = 40;
            StarLayer upper = new StarLayer();
            StarLayer lower = new StarLayer();
            // The two new layers receive the split, and their particleCount and distribution.beta
            // values are printed below.
            star.SplitDistribution(DISTRIBUTION_SPLIT_TYPE.HORIZONTAL, upper, lower);
            Console.WriteLine("Shell '{0}': a star layer of {1} stars split in two", shell.Name, star.particleCount);
            Console.WriteLine("  upper half: {0} stars, tilt {1:0.0}", upper.particleCount, upper.distribution.beta);
            Console.WriteLine("  lower half: {0} stars, tilt {1:0.0}", lower.particleCount, lower.distribution.beta);

            VisualCreatorProject project = new VisualCreatorProject();
            project.Name = "Harbour show";
            VisualModel harbour = project.Environment.AddModel("Harbour");
            harbour.PositionCollection.AddPosition("Barge 1");
            // The same 2500 is used after the round trip to find this cue again with GetCueByTime.
            VisualScriptCue cue = project.Script.InsertCue(2500);
            VisualScriptCueEffect effect = new VisualScriptCueEffect();
            effect.EffectName = "Red peony";
            effect.PositionName = "Barge 1";
            effect.AddAngles(0, 80);
            cue.Effects.Add(effect);
            string file = Path.Combine(Path.GetTempPath(), "example-show.xml");
            project.Save(file);
            VisualCreatorProject loaded = new VisualCreatorProject();
            // Loading into a separate project instance means the printed values come from the
            // file, not from memory. The file is deleted only after Load has read it.
            loaded.Load(file);
            File.Delete(file);
            VisualScriptCueEffect readEffect = loaded.Script.GetCueByTime(2500).Effects[0];
            Console.WriteLine("Project '{0}' read back: environment '{1}', {2} cues, '{3}' from '{4}' at 2500 ms, tilt {5}",
                loaded.Name, loaded.Environment[0].Name, loaded.Script.CueCount,
                readEffect.EffectName, readEffect.PositionName, readEffect[0].Tilt);

            // The using block disposes the manager once the names and colour counts have been
            // printed.
            using (ParticleManager particles = new ParticleManager())
            {
                particles.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "fireworks.xml"));
                Console.WriteLine("Particle library:");
                for (int i = 0; i < 3; i++)
                {
                    string name = particles.GetParticleName(i);
                    Console.WriteLine("  {0}: {1} colours{2}", name, particles.GetParticleColorsUsed(name),
                        particles.HaveParticleCustomData(name) ? ", custom data" : "");
                }
            }
        }
    }
}
