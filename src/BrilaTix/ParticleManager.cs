/*
 * Wraps a native particle library held by pointer and reads particle, spray and behavior data out
 * of it through the Module1 entry points, returning managed strings and counts. The constructor
 * creates the native library and Cleanup deletes it, so all other calls belong between
 * construction and Dispose. Load fills the native library from a path and then copies each
 * behavior's name/value information into behaviorInformationList. The behavior information getters
 * read only that cached copy, so they show the library as of the last Load. Name-based overloads
 * find a particle index with a linear name search and fall back to 0 or false when the name is
 * absent.
 */
using System;
using System.Collections;
using System.Drawing;



using BrilaTix;

namespace BrilaTix
{
    public partial class ParticleManager : IDisposable
    {
        /// <summary>
        /// Untyped pointer to the native library; each use casts it back to
        /// MiveBex_Fireworks.Particles.ParticleLibrary*. It is null after Cleanup.
        /// </summary>
        unsafe void* library;

        /// <summary>
        /// Holds one ArrayList of UserInformation per behavior, in native behavior order, so the
        /// outer index equals the behavior index.
        /// </summary>
        ArrayList behaviorInformationList;

        unsafe public ParticleManager()
        {
            library = Module1._ParticleLibrary_New();
            behaviorInformationList = new ArrayList();
        }

        unsafe private void Cleanup()
        {
            // Deletes the native library, then nulls the pointer so the object no longer refers to
            // freed memory.
            Module1._ParticleLibrary_Delete((MiveBex_Fireworks.Particles.ParticleLibrary*)library);
            library = null;
        }

        unsafe private void PrecomputeBehaviorInformationList()
        {
            MiveBex_Fireworks.Particles.ParticleLibrary* pg_library = (MiveBex_Fireworks.Particles.ParticleLibrary*)library;

            // Clearing first makes a second Load replace the cache instead of appending to it.
            behaviorInformationList.Clear();
            for (int i=0 ; i<pg_library->behaviors.count ; i++) {
                MiveBex_Fireworks.Particles.Behavior* behavior = Module1._ParticleLibrary_GetBehavior(pg_library, i);
                ArrayList array = new ArrayList();
                for (int j=0 ; j<behavior->information.count ; j++) {
                    MiveBex_Fireworks.Particles.BehaviorInformation* pg_info = (MiveBex_Fireworks.Particles.BehaviorInformation*)behavior->information.items[j];
                    UserInformation info = new UserInformation();
                    // Names and values are converted to managed strings here, so the cache holds
                    // no pointers into native memory.
                    info.name = General.PGString_To_NETString(&pg_info->name);
                    info.value = General.PGString_To_NETString(&pg_info->value);
                    array.Add(info);
                }
                behaviorInformationList.Add(array);
            }
        }

        unsafe private int SearchParticle(string name)
        {
            // Linear, case-sensitive search through GetParticleName, which allocates and frees a
            // temporary native string for every particle it tests.
            int count = ((MiveBex_Fireworks.Particles.ParticleLibrary*)library)->particles.count;

            for (int i=0 ; i<count ; i++) {
                if (System.String.Compare(GetParticleName(i), name)==0) {
                    return i;
                }
            }

            return -1;
        }

        unsafe private MiveBex_Fireworks.Particles.Spray* GetParticleSpray(int index)
        {
            MiveBex_Fireworks.Particles.ParticleLibrary* pg_library = (MiveBex_Fireworks.Particles.ParticleLibrary*)library;
            MiveBex_Fireworks.Particles.Particle* part = Module1._ParticleLibrary_GetParticle(pg_library, index);

            // A particle refers to its spray by name, so the spray is looked up in the library.
            // The result may be null, and both callers check for that.
            return Module1._ParticleLibrary_FindSpray(pg_library, &part->sprayName);
        }

        unsafe public int GetParticleColorsUsed(int index)
        {
            MiveBex_Fireworks.Particles.Spray* spray = GetParticleSpray(index);
            // The result is the highest colorIndex plus one, not the number of distinct colors:
            // nodes with indexes 0 and 2 give 3. A missing spray, or one with no nodes, gives 0.
            int colors = 0;

            if (spray != null) {
                for (int i=0 ; i<spray->nodes.count ; i++) {
                    MiveBex_Fireworks.Particles.SprayNode* node = (MiveBex_Fireworks.Particles.SprayNode*)spray->nodes.items[i];
                    if (node->colorIndex + 1 > colors) {
                        colors = node->colorIndex + 1;
                    }
                }
            }

            return colors;
        }

        unsafe public bool HaveParticleCustomData(int index)
        {
            MiveBex_Fireworks.Particles.Spray* spray = GetParticleSpray(index);

            if (spray != null) {
                for (int i=0 ; i<spray->nodes.count ; i++) {
                    MiveBex_Fireworks.Particles.SprayNode* node = (MiveBex_Fireworks.Particles.SprayNode*)spray->nodes.items[i];
                    // A single node with a non-zero value in either field is enough to return
                    // true.
                    if ((node->customAmplitude != 0) || (node->customSize != 0)) {
                        return true;
                    }
                }
            }

            return false;
        }

        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        unsafe public void Load(string path)
        {
            MiveBex_Framework.Collections.String* s = (MiveBex_Framework.Collections.String*)General.NETString_To_PGString(path);
            // The native path string is deleted only after LoadLibrary returns. The behavior cache
            // is rebuilt afterwards because the behavior getters read only the cache.
            Module1.LoadLibrary((MiveBex_Fireworks.Particles.ParticleLibrary*)library, s, false);
            Module1.PGString_Delete(s);

            PrecomputeBehaviorInformationList();
        }

        unsafe public string GetParticleName(int index)
        {
            // A temporary native string receives a copy of the particle name, is converted to a
            // managed string, and is then deleted, so the caller gets a managed copy that does not
            // depend on native memory. GetSprayName and GetBehaviorName follow the same sequence.
            // The index is not checked on the managed side.
            MiveBex_Framework.Collections.String* pgString = Module1.PGString_New();
            MiveBex_Fireworks.Particles.Particle* part = Module1._ParticleLibrary_GetParticle((MiveBex_Fireworks.Particles.ParticleLibrary*)library, index);
            Module1.PGString_Copy(pgString, &part->name);

            string name = General.PGString_To_NETString(pgString);
            Module1.PGString_Delete(pgString);
            return name;
        }

        unsafe public string GetSprayName(int index)
        {
            MiveBex_Framework.Collections.String* pgString = Module1.PGString_New();
            MiveBex_Fireworks.Particles.Spray* spray = Module1._ParticleLibrary_GetSpray((MiveBex_Fireworks.Particles.ParticleLibrary*)library, index);
            Module1.PGString_Copy(pgString, &spray->name);

            string name = General.PGString_To_NETString(pgString);
            Module1.PGString_Delete(pgString);
            return name;
        }

        unsafe public string GetBehaviorName(int index)
        {
            MiveBex_Framework.Collections.String* pgString = Module1.PGString_New();
            MiveBex_Fireworks.Particles.Behavior* behavior = Module1._ParticleLibrary_GetBehavior((MiveBex_Fireworks.Particles.ParticleLibrary*)library, index);
            Module1.PGString_Copy(pgString, &behavior->name);

            string name = General.PGString_To_NETString(pgString);
            Module1.PGString_Delete(pgString);
            return name;
        }

        public int GetParticleColorsUsed(string name)
        {
            int idx = SearchParticle(name);

            if (idx != -1) {
                // SearchParticle returns -1 for an unknown name, and that case yields 0 colors.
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
            // An out-of-range behavior index returns 0 instead of throwing.
            if ((index>=0) && (index<behaviorInformationList.Count)) {
                return (behaviorInformationList[index] as ArrayList).Count;

            }

            return 0;
        }
        public string GetBehaviorInformationName(int indexBehavior, int indexInformation)
        {
            if ((indexBehavior>=0) && (indexBehavior<behaviorInformationList.Count)) {
                ArrayList array = behaviorInformationList[indexBehavior] as ArrayList;
                // Both indexes are range-checked; either one out of range yields an empty string.
                if ((indexInformation>=0) && (indexInformation<array.Count)) {
                    return (array[indexInformation] as UserInformation).name;
                }
            }

            return "";
        }
        /// <summary>
        /// Case-sensitive, first match. An unknown behavior index or information name returns an
        /// empty string.
        /// </summary>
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
            // Returns a new bitmap of the requested size filled with black. The Graphics object is
            // disposed before returning, and the bitmap belongs to the caller.
            Bitmap b = new Bitmap(width, height, System.Drawing.Imaging.PixelFormat.Format32bppRgb);
            Graphics g = Graphics.FromImage(b);

            g.Clear(Color.Black);
            g.Dispose();

            return b;
            
        }
        protected virtual void Dispose(bool disposing) {
            if (disposing) {
              Cleanup();
            }
          }
        }
}
