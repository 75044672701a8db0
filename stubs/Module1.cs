// Stand-in for the MiveBex native engine: the engine calls that BrilaTix makes through Module1
// (memory, engine strings, particle library, particle engine, shell library). It keeps what the
// BrilaTix code hands it and answers the code's calls; it simulates and renders nothing.
// LoadLibrary reads a particle library in a plain XML form of its own (the engine's file format
// is not available):
//   <ParticleLibrary name="" description="">
//     <Spray name=""><Node colorIndex="0" customAmplitude="0" customSize="0"/></Spray>
//     <Behavior name=""><Information name="" value=""/></Behavior>
//     <Particle name="" spray="" mesh="" appearance=""/>
//   </ParticleLibrary>
using System.Collections;
using System.Runtime.InteropServices;
using System.Xml;
using MiveBex_Framework.Collections;
using MiveBex_Fireworks.Particles;
using MiveBex_Fireworks.ParticleEngine;
using String = MiveBex_Framework.Collections.String;

public static unsafe class Module1
{
    public static ArrayList particleManagers = new ArrayList();

    public static void* @new(uint size)
    {
        byte* p = (byte*)Marshal.AllocHGlobal(new System.IntPtr(size));
        for (uint i = 0; i < size; i++)
            p[i] = 0;
        return p;
    }

    public static void delete(void* p)
    {
        Marshal.FreeHGlobal((System.IntPtr)p);
    }

    private static void* Add(PointerArray* array, int size)
    {
        if (array->count == array->capacity)
        {
            int capacity = array->capacity * 2 + 4;
            void** items = (void**)@new((uint)(capacity * sizeof(void*)));
            for (int i = 0; i < array->count; i++)
                items[i] = array->items[i];
            delete(array->items);
            array->items = items;
            array->capacity = capacity;
        }
        void* item = @new((uint)size);
        array->items[array->count++] = item;
        return item;
    }

    private static void* Get(PointerArray* array, int index)
    {
        if (index >= 0 && index < array->count)
            return array->items[index];
        return null;
    }

    private static void Free(PointerArray* array)
    {
        for (int i = 0; i < array->count; i++)
            delete(array->items[i]);
        delete(array->items);
        array->items = null;
        array->count = 0;
        array->capacity = 0;
    }

    private static void* Find(PointerArray* array, String* name)
    {
        for (int i = 0; i < array->count; i++)
        {
            String* itemName = (String*)array->items[i];
            int c = 0;
            if (itemName->length != name->length)
                continue;
            while (c < name->length && itemName->chars[c] == name->chars[c])
                c++;
            if (c == name->length)
                return array->items[i];
        }
        return null;
    }

    public static String* PGString_New()
    {
        return (String*)@new((uint)sizeof(String));
    }

    public static void PGString_Assign(String* dest, char* chars)
    {
        int length = 0;
        while (chars[length] != 0)
            length++;
        delete(dest->chars);
        dest->chars = chars;
        dest->length = length;
    }

    public static void PGString_Copy(String* dest, String* source)
    {
        char* chars = (char*)@new((uint)((source->length + 1) * sizeof(char)));
        for (int i = 0; i < source->length; i++)
            chars[i] = source->chars[i];
        PGString_Assign(dest, chars);
    }

    public static void PGString_Delete(String* s)
    {
        delete(s->chars);
        delete(s);
    }

    public static ParticleLibrary* _ParticleLibrary_New()
    {
        ParticleLibrary* library = (ParticleLibrary*)@new((uint)sizeof(ParticleLibrary));
        library->smokeParticleResizeFactor = 1.0f;
        return library;
    }

    private static void ClearLibrary(ParticleLibrary* library)
    {
        int i, j;

        for (i = 0; i < library->sprays.count; i++)
        {
            Spray* spray = (Spray*)library->sprays.items[i];
            delete(spray->name.chars);
            Free(&spray->nodes);
        }
        Free(&library->sprays);
        for (i = 0; i < library->behaviors.count; i++)
        {
            Behavior* behavior = (Behavior*)library->behaviors.items[i];
            delete(behavior->name.chars);
            for (j = 0; j < behavior->information.count; j++)
            {
                BehaviorInformation* information = (BehaviorInformation*)behavior->information.items[j];
                delete(information->name.chars);
                delete(information->value.chars);
            }
            Free(&behavior->information);
        }
        Free(&library->behaviors);
        for (i = 0; i < library->polygonContainers.count; i++)
        {
            PolygonContainer* container = (PolygonContainer*)library->polygonContainers.items[i];
            delete(container->name.chars);
            Free(&container->vertices);
            Free(&container->polygons);
        }
        Free(&library->polygonContainers);
        for (i = 0; i < library->appearanceContainers.count; i++)
        {
            ParticleAppearanceContainer* container = (ParticleAppearanceContainer*)library->appearanceContainers.items[i];
            delete(container->name.chars);
            for (j = 0; j < container->appearances.count; j++)
                delete(((ParticleAppearance*)container->appearances.items[j])->name.chars);
            Free(&container->appearances);
        }
        Free(&library->appearanceContainers);
        for (i = 0; i < library->particles.count; i++)
        {
            Particle* particle = (Particle*)library->particles.items[i];
            delete(particle->name.chars);
            delete(particle->sprayName.chars);
            delete(particle->polygonContainerName.chars);
            delete(particle->appearanceContainerName.chars);
        }
        Free(&library->particles);
        delete(library->name.chars);
        delete(library->description.chars);
        library->name.chars = null;
        library->name.length = 0;
        library->description.chars = null;
        library->description.length = 0;
    }

    public static void _ParticleLibrary_Delete(ParticleLibrary* library)
    {
        if (library != null)
        {
            ClearLibrary(library);
            delete(library);
        }
    }

    public static void LoadLibrary(ParticleLibrary* library, String* path, bool flag)
    {
        XmlDocument doc = new XmlDocument();
        doc.XmlResolver = null;
        doc.Load(BrilaTix.General.PGString_To_NETString(path));

        ClearLibrary(library);
        XmlElement root = doc.DocumentElement;
        BrilaTix.General.NETString_To_PGString(root.GetAttribute("name"), &library->name);
        BrilaTix.General.NETString_To_PGString(root.GetAttribute("description"), &library->description);

        foreach (XmlElement sprayElement in root.SelectNodes("Spray"))
        {
            Spray* spray = (Spray*)Add(&library->sprays, sizeof(Spray));
            BrilaTix.General.NETString_To_PGString(sprayElement.GetAttribute("name"), &spray->name);
            foreach (XmlElement nodeElement in sprayElement.SelectNodes("Node"))
            {
                SprayNode* node = _Spray_AddNode(spray);
                node->colorIndex = BrilaTix.General.ToInt32(nodeElement.GetAttribute("colorIndex"));
                node->customAmplitude = BrilaTix.General.ToInt32(nodeElement.GetAttribute("customAmplitude"));
                node->customSize = BrilaTix.General.ToInt32(nodeElement.GetAttribute("customSize"));
            }
        }
        foreach (XmlElement behaviorElement in root.SelectNodes("Behavior"))
        {
            Behavior* behavior = (Behavior*)Add(&library->behaviors, sizeof(Behavior));
            BrilaTix.General.NETString_To_PGString(behaviorElement.GetAttribute("name"), &behavior->name);
            foreach (XmlElement informationElement in behaviorElement.SelectNodes("Information"))
            {
                BehaviorInformation* information = (BehaviorInformation*)Add(&behavior->information, sizeof(BehaviorInformation));
                BrilaTix.General.NETString_To_PGString(informationElement.GetAttribute("name"), &information->name);
                BrilaTix.General.NETString_To_PGString(informationElement.GetAttribute("value"), &information->value);
            }
        }
        foreach (XmlElement particleElement in root.SelectNodes("Particle"))
        {
            Particle* particle = (Particle*)Add(&library->particles, sizeof(Particle));
            BrilaTix.General.NETString_To_PGString(particleElement.GetAttribute("name"), &particle->name);
            BrilaTix.General.NETString_To_PGString(particleElement.GetAttribute("spray"), &particle->sprayName);
            BrilaTix.General.NETString_To_PGString(particleElement.GetAttribute("mesh"), &particle->polygonContainerName);
            BrilaTix.General.NETString_To_PGString(particleElement.GetAttribute("appearance"), &particle->appearanceContainerName);
        }
    }

    public static Particle* _ParticleLibrary_GetParticle(ParticleLibrary* library, int index)
    {
        return (Particle*)Get(&library->particles, index);
    }

    public static Spray* _ParticleLibrary_GetSpray(ParticleLibrary* library, int index)
    {
        return (Spray*)Get(&library->sprays, index);
    }

    public static Behavior* _ParticleLibrary_GetBehavior(ParticleLibrary* library, int index)
    {
        return (Behavior*)Get(&library->behaviors, index);
    }

    public static Spray* _ParticleLibrary_AddSpray(ParticleLibrary* library, String* name)
    {
        Spray* spray = (Spray*)Add(&library->sprays, sizeof(Spray));
        PGString_Copy(&spray->name, name);
        return spray;
    }

    public static Spray* _ParticleLibrary_FindSpray(ParticleLibrary* library, String* name)
    {
        return (Spray*)Find(&library->sprays, name);
    }

    public static SprayNode* _Spray_AddNode(Spray* spray)
    {
        return (SprayNode*)Add(&spray->nodes, sizeof(SprayNode));
    }

    public static Behavior* _ParticleLibrary_AddBehavior(ParticleLibrary* library, String* name)
    {
        Behavior* behavior = (Behavior*)Add(&library->behaviors, sizeof(Behavior));
        PGString_Copy(&behavior->name, name);
        return behavior;
    }

    public static PolygonContainer* _ParticleLibrary_AddPolygonContainer(ParticleLibrary* library, String* name)
    {
        PolygonContainer* container = (PolygonContainer*)Add(&library->polygonContainers, sizeof(PolygonContainer));
        PGString_Copy(&container->name, name);
        return container;
    }

    public static PolygonContainer* _ParticleLibrary_FindPolygonContainer(ParticleLibrary* library, String* name)
    {
        return (PolygonContainer*)Find(&library->polygonContainers, name);
    }

    public static ParticleVertex* _PolygonContainer_AddVertex(PolygonContainer* container)
    {
        return (ParticleVertex*)Add(&container->vertices, sizeof(ParticleVertex));
    }

    public static ParticlePolygon* _PolygonContainer_AddPolygon(PolygonContainer* container)
    {
        return (ParticlePolygon*)Add(&container->polygons, sizeof(ParticlePolygon));
    }

    public static ParticleAppearanceContainer* _ParticleLibrary_AddAppearanceContainer(ParticleLibrary* library, String* name)
    {
        ParticleAppearanceContainer* container = (ParticleAppearanceContainer*)Add(&library->appearanceContainers, sizeof(ParticleAppearanceContainer));
        PGString_Copy(&container->name, name);
        return container;
    }

    public static ParticleAppearanceContainer* _ParticleLibrary_FindAppearanceContainer(ParticleLibrary* library, String* name)
    {
        return (ParticleAppearanceContainer*)Find(&library->appearanceContainers, name);
    }

    public static void _ParticleAppearanceContainer_AddAppearance(ParticleAppearanceContainer* container, String* name, int bitmapID, float size)
    {
        ParticleAppearance* appearance = (ParticleAppearance*)Add(&container->appearances, sizeof(ParticleAppearance));
        PGString_Copy(&appearance->name, name);
        appearance->bitmapID = bitmapID;
        appearance->size = size;
    }

    public static Particle* _ParticleLibrary_AddParticle(ParticleLibrary* library, String* name)
    {
        Particle* particle = (Particle*)Add(&library->particles, sizeof(Particle));
        PGString_Copy(&particle->name, name);
        return particle;
    }

    public static Particle* _ParticleLibrary_FindParticle(ParticleLibrary* library, String* name)
    {
        return (Particle*)Find(&library->particles, name);
    }

    public static ParticleManager* _ParticleManager_New()
    {
        ParticleManager* manager = (ParticleManager*)@new((uint)sizeof(ParticleManager));
        particleManagers.Add((System.IntPtr)manager);
        return manager;
    }

    public static void _ParticleManager_Delete(ParticleManager* manager)
    {
        if (manager != null)
        {
            _ParticleManager_ResetParticles(manager);
            particleManagers.Remove((System.IntPtr)manager);
            delete(manager);
        }
    }

    public static void _ParticleManager_ResetParticles(ParticleManager* manager)
    {
        Free(&manager->particles);
    }

    public static MiveBex_Fireworks.Shells.ShellLibrary* _ShellLibrary_New(BrilaTix.ShellLibrary shells)
    {
        MiveBex_Fireworks.Shells.ShellLibrary* library = (MiveBex_Fireworks.Shells.ShellLibrary*)@new((uint)sizeof(MiveBex_Fireworks.Shells.ShellLibrary));
        library->shells = GCHandle.ToIntPtr(GCHandle.Alloc(shells));
        return library;
    }

    public static BrilaTix.ShellLibrary _ShellLibrary_Get(MiveBex_Fireworks.Shells.ShellLibrary* library)
    {
        return GCHandle.FromIntPtr(library->shells).Target as BrilaTix.ShellLibrary;
    }

    public static void _ShellLibrary_Delete(MiveBex_Fireworks.Shells.ShellLibrary* library)
    {
        if (library != null)
        {
            GCHandle.FromIntPtr(library->shells).Free();
            delete(library);
        }
    }
}
