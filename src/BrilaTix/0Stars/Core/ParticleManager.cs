using System;
using System.Collections;
using System.Drawing;



using BrilaTix;

namespace BrilaTix
{
    public partial class ParticleManager : IDisposable
    {
        unsafe void* library;

        ArrayList behaviorInformationList;

        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        unsafe public void Load(string path)
        {
            MiveBex_Framework.Collections.String* s = (MiveBex_Framework.Collections.String*)General.NETString_To_PGString(path);
            Module1.LoadLibrary((MiveBex_Fireworks.Particles.ParticleLibrary*)library, s, false);
            Module1.PGString_Delete(s);

            PrecomputeBehaviorInformationList();
        }

        unsafe public string GetParticleName(int index)
        {
            MiveBex_Framework.Collections.String* pgString = Module1.PGString_New();
            MiveBex_Fireworks.Particles.Particle* part = Module1._ParticleLibrary_GetParticle((MiveBex_Fireworks.Particles.ParticleLibrary*)library, index);
            Module1.PGString_Copy(pgString, (MiveBex_Framework.Collections.String*)((byte*)part+8));

            string name = General.PGString_To_NETString(pgString);
            Module1.PGString_Delete(pgString);
            return name;
        }

        unsafe public string GetSprayName(int index)
        {
            MiveBex_Framework.Collections.String* pgString = Module1.PGString_New();
            MiveBex_Fireworks.Particles.Spray* spray = Module1._ParticleLibrary_GetSpray((MiveBex_Fireworks.Particles.ParticleLibrary*)library, index);
            Module1.PGString_Copy(pgString, (MiveBex_Framework.Collections.String*)((byte*)spray + 12));

            string name = General.PGString_To_NETString(pgString);
            Module1.PGString_Delete(pgString);
            return name;
        }

        unsafe public string GetBehaviorName(int index)
        {
            MiveBex_Framework.Collections.String* pgString = Module1.PGString_New();
            MiveBex_Fireworks.Particles.Behavior* behavior = Module1._ParticleLibrary_GetBehavior((MiveBex_Fireworks.Particles.ParticleLibrary*)library, index);
            Module1.PGString_Copy(pgString, (MiveBex_Framework.Collections.String*)((byte*)behavior+8));

            string name = General.PGString_To_NETString(pgString);
            Module1.PGString_Delete(pgString);
            return name;
        }

        public int GetParticleColorsUsed(string name)
        {
            int idx = SearchParticle(name);

            if (idx != -1) {
                return GetParticleColorsUsed(idx);
            } else {
                return 0;
            }
        }

        public bool HaveParticleCustomData(string name)
        {
            int idx = SearchParticle(name);

            if (idx != -1) {
                return HaveParticleCustomData(idx);
            } else {
                return false;
            }
        }

        public int GetBehaviorInformationCount(int index)
        {
            if ((index>=0) && (index<behaviorInformationList.Count)) {
                return (behaviorInformationList[index] as ArrayList).Count;

            }

            return 0;
        }
        public string GetBehaviorInformationName(int indexBehavior, int indexInformation)
        {
            if ((indexBehavior>=0) && (indexBehavior<behaviorInformationList.Count)) {
                ArrayList array = behaviorInformationList[indexBehavior] as ArrayList;
                if ((indexInformation>=0) && (indexInformation<array.Count)) {
                    return (array[indexInformation] as UserInformation).name;
                }
            }

            return "";
        }
        public string GetBehaviorInformationValue(int indexBehavior, string nameInformation)
        {
            if ((indexBehavior>=0) && (indexBehavior<behaviorInformationList.Count)) {
                int i;
                ArrayList arrayInformation = behaviorInformationList[indexBehavior] as ArrayList;
                for (i=0 ; i<arrayInformation.Count ; i++) {
                    UserInformation info = arrayInformation[i] as UserInformation;
                    if (System.String.Compare(info.name, nameInformation)==0) {
                        return info.value;
                    }
                }
            }

            return "";
        }

        public string GetBehaviorInformationValue(int indexBehavior, int indexInformation)
        {
            if ((indexBehavior>=0) && (indexBehavior<behaviorInformationList.Count)) {
                ArrayList arrayInformation = behaviorInformationList[indexBehavior] as ArrayList;
                if ((indexInformation>=0) && (indexInformation<arrayInformation.Count)) {
                    return (arrayInformation[indexInformation] as UserInformation).value;
                }
            }

            return "";
        }

        public Bitmap GetParticleSnapshot(int idx, int width, int height)
        {
            Bitmap b = new Bitmap(width, height, System.Drawing.Imaging.PixelFormat.Format32bppRgb);
            Graphics g = Graphics.FromImage(b);

            Color color = Color.Black;
            g.Clear(color);

            return b;
            
        }
        protected virtual void Dispose(bool disposing) {
            if (disposing) {
              Cleanup();
            }
          }
        }
}
