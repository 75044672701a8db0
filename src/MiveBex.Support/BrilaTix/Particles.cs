using System;
using System.Drawing;
using System.Collections;

namespace BrilaTix.Particles
{
    using MiveBex_Fireworks.Particles;

    /// <summary>
    /// This class loads and holds a particle library.
    /// </summary>
    public class ParticleLibrary
    {
        //############################################
        //## Variable declarations
        //############################################
        #region Variable declarations

        /// <summary>
        /// Name of the particle library
        /// </summary>
        private string name;

        /// <summary>
        /// Description of the particle library
        /// </summary>
        private string description;

        /// <summary>
        /// Particle bitmap (texture)
        /// </summary>
        private Bitmap particleBitmap;

        /// <summary>
        /// Tile size array
        /// </summary>
        private float[] tileSizeArray;

        /// <summary>
        /// Particle bitmap tiling (rows)
        /// </summary>
        private int tileU;

        /// <summary>
        /// Particle bitmap tiling (columns)
        /// </summary>
        private int tileV;

        /// <summary>
        /// Sprays in this particle library
        /// </summary>
        private ArrayList sprayList;

        /// <summary>
        /// Behaviors in this particle library
        /// </summary>
        private ArrayList behaviorList;

        /// <summary>
        /// Meshes in this particle library
        /// </summary>
        private ArrayList meshList;

        /// <summary>
        /// Appearances in this particle library
        /// </summary>
        private ArrayList appearanceList;

        /// <summary>
        /// Particles in this particle library
        /// </summary>
        private ArrayList particleList;

        /// <summary>
        /// Particle ID for Smoke particles
        /// </summary>
        private int smokeParticleID;

        /// <summary>
        /// Resize factor for Smoke particles
        /// </summary>
        private float smokeParticleResizeFactor;

        #endregion Variable declarations

        //############################################
        //## Private Methods
        //############################################
        #region Private Methods
        /// <summary>
        /// Allocate tile sizes
        /// </summary>
        private void AllocateTileFactors()
        {
            int arraySize;
            int i;

            // Both dimensions must be positive, or the array is null and the TileSize indexer
            // cannot be used. Every reallocation resets all tiles to 1.0. For example, 4 by 2
            // gives 8 entries.
            if (tileU > 0 && tileV > 0)
            {
                arraySize = tileU * tileV;

                tileSizeArray = new float[arraySize];

                for (i = 0; i < arraySize; i++)
                {
                    tileSizeArray[i] = 1.0f;
                }
            }
            else
            {
                tileSizeArray = null;
            }
        }

        /// <summary>
        /// Load Particle Library header data
        /// </summary>
        /// <param name="pg_library">
        /// Pointer to MiveBex particle library
        /// </param>
        unsafe private void LoadHeader(MiveBex_Fireworks.Particles.ParticleLibrary* pg_library)
        {
            // The native strings are copied into temporaries, converted, and the temporaries
            // deleted. The smoke fields are read directly.
            MiveBex_Framework.Collections.String* tmp;
            MiveBex_Framework.Collections.String* tmp2;

            tmp = Module1.PGString_New();

            Module1.PGString_Copy(tmp, &pg_library->name);
            name = General.PGString_To_NETString(tmp);
            Module1.PGString_Delete(tmp);

            tmp2 = Module1.PGString_New();
            Module1.PGString_Copy(tmp2, &pg_library->description);
            description = General.PGString_To_NETString(tmp2);
            Module1.PGString_Delete(tmp2);

            smokeParticleID = pg_library->smokeParticleID;
            smokeParticleResizeFactor = pg_library->smokeParticleResizeFactor;
        }

        /// <summary>
        /// Save Particle Library header data
        /// </summary>
        /// <param name="pg_library">
        /// Pointer to MiveBex particle library
        /// </param>
        unsafe internal void SaveHeader(MiveBex_Fireworks.Particles.ParticleLibrary* pg_library)
        {
            MiveBex_Framework.Collections.String* tmp;

            // Writes the same four fields LoadHeader reads. Each temporary native string is
            // deleted once copied.
            tmp = (MiveBex_Framework.Collections.String*)General.NETString_To_PGString(name);
            Module1.PGString_Copy(&pg_library->name, tmp);
            Module1.PGString_Delete(tmp);

            tmp = (MiveBex_Framework.Collections.String*)General.NETString_To_PGString(description);
            Module1.PGString_Copy(&pg_library->description, tmp);
            Module1.PGString_Delete(tmp);

            pg_library->smokeParticleID = smokeParticleID;
            pg_library->smokeParticleResizeFactor = smokeParticleResizeFactor;
        }

        /// <summary>
        /// Save Particle Library mesh data
        /// </summary>
        /// <param name="pg_library">
        /// Pointer to MiveBex particle library
        /// </param>
        internal unsafe void SaveMeshes(MiveBex_Fireworks.Particles.ParticleLibrary* pg_library)
        {
            PolygonContainer polygonContainer;
            MiveBex_Fireworks.Particles.ParticleVertex* pg_vertex;
            ParticleVertex vertex;
            int mesh_i;
            int vertex_i;
            int poly_i;
            MiveBex_Fireworks.Particles.ParticlePolygon* pg_polygon;
            ParticlePolygon polygon;
            MiveBex_Fireworks.Particles.PolygonContainer* pg_polycontainer;
            MiveBex_Framework.Collections.String* pg_string;
            // Each container is added by name and then looked up by that same name to get a
            // pointer to fill.
            int containerCount = meshList.Count;
            
            for (mesh_i = 0; mesh_i < containerCount; ++mesh_i)
            {
                polygonContainer = meshList[mesh_i] as PolygonContainer;

                pg_string = (MiveBex_Framework.Collections.String*)General.NETString_To_PGString(polygonContainer.Name);
                Module1._ParticleLibrary_AddPolygonContainer(pg_library, pg_string);
                pg_polycontainer = Module1._ParticleLibrary_FindPolygonContainer(pg_library, pg_string);
                Module1.PGString_Delete(pg_string);

                pg_polycontainer->color = polygonContainer.ColorIndex;

                // Vertices are added in managed order, which is the order the polygon indices
                // below rely on.
                for (vertex_i = 0; vertex_i < polygonContainer.GetVertexCount(); ++vertex_i)
                {
                    vertex = polygonContainer.GetVertex(vertex_i);
                    pg_vertex = Module1._PolygonContainer_AddVertex(pg_polycontainer);

                    pg_vertex->x = vertex.X;
                    pg_vertex->y = vertex.Y;
                    pg_vertex->z = vertex.Z;
                    pg_vertex->percentual = vertex.Percentual;
                    // The native field is an int, so the flag is stored as 1 or 0.
                    pg_vertex->constrainedToAmplitude = vertex.ConstrainToAmplitude ? 1 : 0;
                }

                for (poly_i = 0; poly_i < polygonContainer.GetPolygonCount(); ++poly_i)
                {
                    polygon = polygonContainer.GetPolygon(poly_i);
                    pg_polygon = Module1._PolygonContainer_AddPolygon(pg_polycontainer);

                    // Each polygon is a triangle of three indices into the vertex list just
                    // written.
                    pg_polygon->v0 = polygon[0];
                    pg_polygon->v1 = polygon[1];
                    pg_polygon->v2 = polygon[2];
                }
            }
        }

        /// <summary>
        /// Save Particle Library appearance data
        /// </summary>
        /// <param name="pg_library">
        /// Pointer to MiveBex particle library
        /// </param>
        internal unsafe void SaveAppearances(MiveBex_Fireworks.Particles.ParticleLibrary* pg_library)
        {
            MiveBex_Framework.Collections.String* pg_string;
            int containerCount = appearanceList.Count;
            MiveBex_Fireworks.Particles.ParticleAppearanceContainer* pg_container;
            ParticleAppearanceContainer appearanceContainer;
            ParticleAppearance appearance;
            int appearanceCount;
            int container_i;
            int appearance_i;
            
            // Same add-then-find-by-name pattern as SaveMeshes.
            for (container_i = 0; container_i < containerCount; ++container_i)
            {
                appearanceContainer = appearanceList[container_i] as ParticleAppearanceContainer;

                pg_string = (MiveBex_Framework.Collections.String*)General.NETString_To_PGString(appearanceContainer.Name);
                Module1._ParticleLibrary_AddAppearanceContainer(pg_library, pg_string);
                pg_container = Module1._ParticleLibrary_FindAppearanceContainer(pg_library, pg_string);
                Module1.PGString_Delete(pg_string);

                appearanceCount = appearanceContainer.GetAppearanceCount();

                for (appearance_i = 0; appearance_i < appearanceCount; ++appearance_i)
                {
                    appearance = appearanceContainer.GetAppearance(appearance_i);

                    pg_string = (MiveBex_Framework.Collections.String*)General.NETString_To_PGString(appearance.Name);
                    // Each appearance is added with its bitmap ID and size percentage, then its
                    // name temporary is deleted.
                    Module1._ParticleAppearanceContainer_AddAppearance(pg_container, pg_string, appearance.BitmapID, appearance.SizePercentual);
                    Module1.PGString_Delete(pg_string);
                }
            }
        }

        /// <summary>
        /// Save Particle Library particle data
        /// </summary>
        /// <param name="pg_library">
        /// Pointer to MiveBex particle library
        /// </param>
        internal unsafe void SaveParticles(MiveBex_Fireworks.Particles.ParticleLibrary* pg_library)
        {
            MiveBex_Framework.Collections.String* pg_string;
            int containerCount = particleList.Count;
            MiveBex_Fireworks.Particles.Particle* pg_particle;
            Particle particle;
            int container_i;

            // Spray, mesh and appearance are stored on each particle as names, not pointers, so
            // they refer to entries by name.
            for (container_i = 0; container_i < containerCount; ++container_i)
            {
                particle = particleList[container_i] as Particle;

                pg_string = (MiveBex_Framework.Collections.String*)General.NETString_To_PGString(particle.Name);
                Module1._ParticleLibrary_AddParticle(pg_library, pg_string);
                pg_particle = Module1._ParticleLibrary_FindParticle(pg_library, pg_string);
                Module1.PGString_Delete(pg_string);

                pg_string = (MiveBex_Framework.Collections.String*)General.NETString_To_PGString(particle.SprayName);
                Module1.PGString_Copy(&pg_particle->sprayName, pg_string);
                Module1.PGString_Delete(pg_string);

                pg_string = (MiveBex_Framework.Collections.String*)General.NETString_To_PGString(particle.PolygonContainerName);
                Module1.PGString_Copy(&pg_particle->polygonContainerName, pg_string);
                Module1.PGString_Delete(pg_string);

                pg_string = (MiveBex_Framework.Collections.String*)General.NETString_To_PGString(particle.AppearanceContainerName);
                Module1.PGString_Copy(&pg_particle->appearanceContainerName, pg_string);
                Module1.PGString_Delete(pg_string);

                pg_particle->polygonContainerResizeFactor = particle.PolygonContainerResizeFactor;
            }
        }
        #endregion Private Methods


        //############################################
        //## Public Methods
        //############################################
        #region Public Methods
        /// <summary>
        /// Constructor 
        /// </summary>
        public ParticleLibrary()
        {
            // Name and description start empty, not null. The lists start empty, and the tile
            // array stays null until both tiling dimensions are positive.
            name = "";
            description = "";
            tileSizeArray = null;
            particleBitmap = null;
            tileU = 0;
            tileV = 0;
            sprayList = new ArrayList();
            behaviorList = new ArrayList();
            meshList = new ArrayList();
            appearanceList = new ArrayList();
            particleList = new ArrayList();
            smokeParticleID = 0;
            // New libraries use smoke particle 0 with resize factor 1.0.
            smokeParticleResizeFactor = 1.0f;
        }

        /// <summary>
        /// Name of this particle library
        /// </summary>
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        /// <summary>
        /// Description of the particle library
        /// </summary>
        public string Description
        {
            get { return description; }
            set { description = value; }
        }

        /// <summary>
        /// Access sprays from this particle library by name
        /// </summary>
        /// <param name="name">
        /// Spray name to look for in \a this
        /// </param>
        /// <returns>
        /// Spray in particle library with the requested name, NULL if no spray found with
        /// that name
        /// </returns>
        public Spray get_Spray(string name)
        {
            int spray_i;
            Spray spray;

            // A linear search using String.Compare, which is culture-sensitive and case-sensitive.
            // The first match wins, so with duplicate names later entries are unreachable by name.
            for (spray_i = 0; spray_i < sprayList.Count; ++spray_i)
            {
                spray = sprayList[spray_i] as Spray;

                if ((String.Compare(name, spray.Name)) == 0)
                {
                    return spray;
                }
            }

            return null;
        }

        /// <summary>
        /// Access sprays from this particle library by index
        /// </summary>
        /// <param name="index">
        /// Index of spray to access
        /// </param>
        /// <returns>
        /// Spray in particle library at index \a index.  The index should
        /// be a valid index between 0 and SprayCount - 1.
        /// </returns>
        public Spray get_Spray(int index)
        {
            // ArrayList throws ArgumentOutOfRangeException for a bad index. The as cast gives null
            // for an entry that is not a Spray.
            return sprayList[index] as Spray;
        }

        /// <summary>
        /// Number of sprays
        /// </summary>
        public int SprayCount
        {
            get
            {
                return sprayList.Count;
            }
        }

        /// <summary>
        /// Delete a spray by its name
        /// </summary>
        /// <param name="name">
        /// Name of spray to delete from \a this
        /// </param>
        public void DeleteSpray(string name)
        {
            int spray_i;
            Spray spray;

            // Removes only the first match. The break ends the loop right after RemoveAt, so later
            // indices shifting does not matter.
            for (spray_i = 0; spray_i < sprayList.Count; ++spray_i)
            {
                spray = sprayList[spray_i] as Spray;

                if ((String.Compare(name, spray.Name)) == 0)
                {
                    sprayList.RemoveAt(spray_i);

                    break;
                }
            }
        }

        /// <summary>
        /// Delete a spray by its index
        /// </summary>
        /// <param name="index">
        /// Spray index to delete in \a this
        /// </param>
        public void DeleteSpray(int index)
        {
            // Later sprays move down one index.
            sprayList.RemoveAt(index);
        }

        /// <summary>
        /// Create a new spray with a given name
        /// </summary>
        /// <param name="name">
        /// Name to give the new spray
        /// </param>
        /// <returns>
        /// Newly created spray
        /// </returns>
        public Spray CreateSpray(string name)
        {
            // Duplicate names are not rejected.
            Spray spray = new Spray();

            spray.Name = name;

            sprayList.Add(spray);

            // Sorting after the add can move existing sprays, so indices obtained earlier may no
            // longer hold.
            sprayList.Sort(new SpraySort());

            return spray;
        }

        /// <summary>
        /// Add an existing spray to this particle library
        /// </summary>
        /// <param name="spray">
        /// Existing spray to add to \a this
        /// </param>
        public void AddSpray(Spray spray)
        {
            // Unlike CreateSpray, this does not sort, so the spray stays at the end until the next
            // Create call.
            sprayList.Add(spray);
        }

        /// <summary>
        /// Access behaviors from this particle library by name
        /// </summary>
        /// <param name="name">
        /// Behavior name to look for in \a this particle library
        /// </param>
        /// <returns>
        /// Behavior in particle library with the requested name, NULL if no behavior found with
        /// that name
        /// </returns>
        public Behavior get_Behavior(string name)
        {
            int behavior_i;
            Behavior behavior;

            // Same first-match, culture-sensitive lookup as get_Spray.
            for (behavior_i = 0; behavior_i < behaviorList.Count; ++behavior_i)
            {
                behavior = behaviorList[behavior_i] as Behavior;

                if ((String.Compare(name, behavior.Name)) == 0)
                {
                    return behavior;
                }
            }

            return null;
        }

        /// <summary>
        /// Access behaviors from this particle library by index
        /// </summary>
        /// <param name="index">
        /// Index of behavior to access
        /// </param>
        /// <returns>
        /// Behavior in particle library at index \a index.  The index should
        /// be a valid index between 0 and BehaviorCount - 1.
        /// </returns>
        public Behavior get_Behavior(int index)
        {
            return behaviorList[index] as Behavior;
        }

        /// <summary>
        /// Number of behaviors
        /// </summary>
        public int BehaviorCount
        {
            get
            {
                return behaviorList.Count;
            }
        }

        /// <summary>
        /// Delete a behavior by its name
        /// </summary>
        /// <param name="name">
        /// Name of behavior to delete from \a this
        /// </param>
        public void DeleteBehavior(string name)
        {
            int behavior_i;
            Behavior behavior;

            for (behavior_i = 0; behavior_i < behaviorList.Count; ++behavior_i)
            {
                behavior = behaviorList[behavior_i] as Behavior;

                if ((String.Compare(name, behavior.Name)) == 0)
                {
                    behaviorList.RemoveAt(behavior_i);

                    break;
                }
            }
        }

        /// <summary>
        /// Delete a behavior by its index
        /// </summary>
        /// <param name="index">
        /// Behavior index to delete in \a this
        /// </param>
        public void DeleteBehavior(int index)
        {
            behaviorList.RemoveAt(index);
        }

        /// <summary>
        /// Create a new behavior with a given name
        /// </summary>
        /// <param name="name">
        /// Name to give the new behavior
        /// </param>
        /// <returns>
        /// Newly created behavior
        /// </returns>
        public Behavior CreateBehavior(string name)
        {
            // Duplicate names are not rejected.
            Behavior behavior = new Behavior();

            behavior.Name = name;

            behaviorList.Add(behavior);

            // Sorting can shift the indices of existing behaviors.
            behaviorList.Sort(new BehaviorSort());

            return behavior;
        }

        /// <summary>
        /// Add an existing behavior to this particle library
        /// </summary>
        /// <param name="behavior">
        /// Existing behavior to add to \a this
        /// </param>
        public void AddBehavior(Behavior behavior)
        {
            // Not sorted, unlike CreateBehavior.
            behaviorList.Add(behavior);
        }

        /// <summary>
        /// Access mesh polygon containers from this particle library by name
        /// </summary>
        /// <param name="name">
        /// Polygon container name to look for in \a this
        /// </param>
        /// <returns>
        /// Polygon container in particle library with the requested name, NULL if no 
        /// polygon container found with that name
        /// </returns>
        public PolygonContainer get_PolygonContainer(string name)
        {
            int mesh_i;
            PolygonContainer mesh;

            // Same first-match lookup. SaveMeshes writes containers in this list's order.
            for (mesh_i = 0; mesh_i < meshList.Count; ++mesh_i)
            {
                mesh = meshList[mesh_i] as PolygonContainer;

                if ((String.Compare(name, mesh.Name)) == 0)
                {
                    return mesh;
                }
            }

            return null;
        }

        /// <summary>
        /// Access mesh polygon containers from this particle library by index
        /// </summary>
        /// <param name="index">
        /// Index of polygon container to access
        /// </param>
        /// <returns>
        /// Polygon container in particle library at index \a index.  The index should
        /// be a valid index between 0 and PolygonContainerCount - 1.
        /// </returns>
        public PolygonContainer get_PolygonContainer(int index)
        {
            return meshList[index] as PolygonContainer;
        }

        /// <summary>
        /// Number of polygon containers
        /// </summary>
        public int PolygonContainerCount
        {
            get
            {
                return meshList.Count;
            }
        }

        /// <summary>
        /// Delete a polygon container by its name
        /// </summary>
        /// <param name="name">
        /// Name of polygon container to delete from \a this
        /// </param>
        public void DeletePolygonContainer(string name)
        {
            int mesh_i;
            PolygonContainer mesh;

            for (mesh_i = 0; mesh_i < meshList.Count; ++mesh_i)
            {
                mesh = meshList[mesh_i] as PolygonContainer;

                if ((String.Compare(name, mesh.Name)) == 0)
                {
                    meshList.RemoveAt(mesh_i);

                    break;
                }
            }
        }

        /// <summary>
        /// Delete a polygon container by its index
        /// </summary>
        /// <param name="index">
        /// Polygon container index to delete in \a this
        /// </param>
        public void DeletePolygonContainer(int index)
        {
            meshList.RemoveAt(index);
        }

        /// <summary>
        /// Create a new polygon container with a given name
        /// </summary>
        /// <param name="name">
        /// Name to give the new polygon container
        /// </param>
        /// <returns>
        /// Newly created polygon container
        /// </returns>
        public PolygonContainer CreatePolygonContainer(string name)
        {
            PolygonContainer mesh = new PolygonContainer();

            mesh.Name = name;

            meshList.Add(mesh);

            // Sorting can shift the indices of existing containers.
            meshList.Sort(new MeshSort());

            return mesh;
        }

        /// <summary>
        /// Add an existing polygon container to this particle library
        /// </summary>
        /// <param name="container">
        /// Existing polygon container to add to \a this
        /// </param>
        public void AddPolygonContainer(PolygonContainer container)
        {
            // Not sorted, unlike CreatePolygonContainer.
            meshList.Add(container);
        }
        
        /// <summary>
        /// Access appearance container by name
        /// </summary>
        /// <param name="name">
        /// Name of appearance container to access
        /// </param>
        /// <returns>
        /// Appearance container with \a name, NULL if no container with
        /// requested name was found
        /// </returns>
        public ParticleAppearanceContainer get_AppearanceContainer(string name)
        {
            int appearance_i;
            ParticleAppearanceContainer appearance;

            // Same first-match lookup.
            for (appearance_i = 0; appearance_i < appearanceList.Count; ++appearance_i)
            {
                appearance = appearanceList[appearance_i] as ParticleAppearanceContainer;

                if ((String.Compare(name, appearance.Name)) == 0)
                {
                    return appearance;
                }
            }

            return null;
        }

        /// <summary>
        /// Access appearance container names by index
        /// </summary>
        /// <param name="index">
        /// Index of the appearance container name
        /// </param>
        /// <returns>
        /// Appearance container in particle library at index \a index.  The index should
        /// be a valid index between 0 and AppearanceContainerCount - 1.
        /// </returns>
        public ParticleAppearanceContainer get_AppearanceContainer(int index)
        {
            return appearanceList[index] as ParticleAppearanceContainer;
        }

        /// <summary>
        /// Number of appearance containers
        /// </summary>
        public int AppearanceContainerCount
        {
            get
            {
                return appearanceList.Count;
            }
        }

        /// <summary>
        /// Delete an appearance container given its name
        /// </summary>
        /// <param name="name">
        /// Name of the appearance container to delete
        /// </param>
        public void DeleteAppearanceContainer(string name)
        {
            int appearance_i;
            ParticleAppearanceContainer appearance;

            for (appearance_i = 0; appearance_i < appearanceList.Count; ++appearance_i)
            {
                appearance = appearanceList[appearance_i] as ParticleAppearanceContainer;

                if ((String.Compare(name, appearance.Name)) == 0)
                {
                    appearanceList.RemoveAt(appearance_i);

                    break;
                }
            }
        }

        /// <summary>
        /// Delete an appearance container by its index
        /// </summary>
        /// <param name="index">
        /// Appearance container index to delete \a this
        /// </param>
        public void DeleteAppearanceContainer(int index)
        {
            appearanceList.RemoveAt(index);
        }

        /// <summary>
        /// Create an appearance container with a given name
        /// </summary>
        /// <param name="name">
        /// Name of the appearance container to create
        /// </param>
        /// <returns>
        /// The newly created appearance container
        /// </returns>
        public ParticleAppearanceContainer CreateAppearanceContainer(string name)
        {
            ParticleAppearanceContainer appearance = new ParticleAppearanceContainer();

            appearance.Name = name;

            appearanceList.Add(appearance);

            // Sorting can shift the indices of existing appearance containers.
            appearanceList.Sort(new AppearanceSort());

            return appearance;
        }

        /// <summary>
        /// Add an existing appearance container with this particle library
        /// </summary>
        /// <param name="container">
        /// Existing appearance container to add to \a this
        /// </param>
        public void AddParticleAppearanceContainer(ParticleAppearanceContainer container)
        {
            // Not sorted, unlike CreateAppearanceContainer.
            appearanceList.Add(container);
        }

        /// <summary>
        /// Access particle by name
        /// </summary>
        /// <param name="name">
        /// Name of the particle
        /// </param>
        /// <returns>
        /// Particle with \a name, NULL if no particle found with that name
        /// </returns>
        public Particle get_Particle(string name)
        {
            int particle_i;
            Particle particle;

            // Same first-match lookup.
            for (particle_i = 0; particle_i < particleList.Count; ++particle_i)
            {
                particle = particleList[particle_i] as Particle;

                if ((String.Compare(name, particle.Name)) == 0)
                {
                    return particle;
                }
            }

            return null;
        }

        /// <summary>
        /// Access particle by index
        /// </summary>
        /// <param name="index">
        /// Index of particle to access
        /// </param>
        /// <returns>
        /// Particle in particle library at index \a index.  The index should
        /// be a valid index between 0 and ParticleCount - 1.
        /// </returns>
        public Particle get_Particle(int index)
        {
            return particleList[index] as Particle;
        }

        /// <summary>
        /// Number of particles
        /// </summary>
        public int ParticleCount
        {
            get
            {
                return particleList.Count;
            }
        }

        /// <summary>
        /// Delete a particle by name
        /// </summary>
        /// <param name="name">
        /// Name of the particle to remove
        /// </param>
        public void DeleteParticle(string name)
        {
            int particle_i;
            Particle particle;

            for (particle_i = 0; particle_i < particleList.Count; ++particle_i)
            {
                particle = particleList[particle_i] as Particle;

                if ((String.Compare(name, particle.Name)) == 0)
                {
                    particleList.RemoveAt(particle_i);

                    break;
                }
            }
        }

        /// <summary>
        /// Delete a particle by index
        /// </summary>
        /// <param name="index">
        /// Index of particle to remove
        /// </param>
        public void DeleteParticle(int index)
        {
            particleList.RemoveAt(index);
        }

        /// <summary>
        /// Create a particle with a given name
        /// </summary>
        /// <param name="name">
        /// Name to give particle
        /// </param>
        /// <returns>
        /// Particle newly created
        /// </returns>
        public Particle CreateParticle(string name)
        {
            Particle particle = new Particle();

            particle.Name = name;

            particleList.Add(particle);

            // Sorting can shift the indices of existing particles.
            particleList.Sort(new ParticleSort());

            return particle;
        }

        /// <summary>
        /// Add an existing particle to this particle library
        /// </summary>
        /// <param name="particle">
        /// Particle to add
        /// </param>
        public void AddParticle(Particle particle)
        {
            particleList.Add(particle);

            // The only Add method here that re-sorts, so particle indices can change after any
            // add.
            particleList.Sort(new ParticleSort());
        }

        /// <summary>
        /// Particle texture
        /// </summary>
        public Bitmap ParticleBitmap
        {
            get { return particleBitmap; }
            set { particleBitmap = value; }
        }

        /// <summary>
        /// Number of rows in the particle texture tiling
        /// </summary>
        public int TilingU
        {
            get { return tileU; }
            // Setting either dimension reallocates the array and discards any tile sizes already
            // set.
            set { tileU = value; AllocateTileFactors(); }
        }

        /// <summary>
        /// Number of columns in the particle texture tiling
        /// </summary>
        public int TilingV
        {
            get { return tileV; }
            // Setting either dimension reallocates the array and discards any tile sizes already
            // set.
            set { tileV = value; AllocateTileFactors(); }
        }

        /// <summary>
        /// Texture tile size access
        /// </summary>
        /// <param name="x">
        /// Tile column index
        /// </param>
        /// <param name="y">
        /// Tile row index
        /// </param>
        /// <returns>
        /// Texture tile size at row \a y and column \a x
        /// </returns>
        [System.Runtime.CompilerServices.IndexerName("TileSize")]
        public float this[int x, int y]
        {
            get
            {
                // Row-major, with tileU used as the number of entries per row. With tileU 4, (x 1,
                // y 2) maps to 4*2+1 = 9. Only the array's own bounds are enforced.
                return tileSizeArray[tileU * y + x];
            }
            set 
            {
                // Same row-major mapping as the getter.
                tileSizeArray[tileU * y + x] = value;
            }
        }

        /// <summary>
        /// Smoke particle ID within library
        /// </summary>
        public int SmokeParticleID
        {
            get { return smokeParticleID; }
            set { smokeParticleID = value; }
        }

        /// <summary>
        /// Resize factor applied to smoke particles
        /// </summary>
        public float SmokeParticleResizeFactor
        {
            get { return smokeParticleResizeFactor; }
            set { smokeParticleResizeFactor = value; }
        }
        #endregion Public Methods

    }
}
