/*
 * Merges up to a fixed number of meshes into one mesh on its own GameObject, so they draw with the
 * combiner's single renderer and material. Meshes and their world matrices are collected into a
 * preallocated buffer with addMesh or addGameObjectMesh, and combineMeshes rebuilds the mesh from
 * that buffer. The material is either copied from the objects added or set once with
 * setFixMaterial, after which the combiner owns it and destroys it in Dispose.
 */
using System;

using UnityEngine;

namespace ObjDisp
{
    //テキスチャ１枚、マテリアル１つで作られているメッシュを結合する。
    //テキスチャが複数アトラスごとのObjDispを使用する場合、まとめた意味がありません！
    public class MeshCombiner : IDisposable
    {
        /// <summary>
        /// The new GameObject starts at the origin with no rotation, so the world-space matrices
        /// recorded later put the combined mesh in the right place while it stays there.
        /// </summary>
        public MeshCombiner(string in_name  , int in_combine_max) 
        {
            combiner_object = new GameObject();
            combiner_object.name = in_name;

            combiner_renderer = combiner_object.AddComponent<MeshRenderer>();
            ObjDispUtil.disableShadowCastFlags( combiner_object ) ;

            combiner_filter = combiner_object.AddComponent<MeshFilter>();
            combiner_filter.mesh = new Mesh();

            combine_max = in_combine_max;
            data_buff = new CombineInstance[combine_max] ;
            nb_data = 0;

            m_is_material_fixed = false;
        }

        /// <summary>
        /// Destroys whatever material the renderer holds, installs the given one and stops
        /// addGameObjectMesh from replacing it; Dispose destroys this material later.
        /// </summary>
        public void setFixMaterial( Material in_material) 
        {
            if ( combiner_renderer == null) { return ; }
            if ( combiner_renderer.material != null ) 
            {
                UnityEngine.Object.DestroyImmediate( combiner_renderer.material );
            }
            combiner_renderer.material = in_material ;
            m_is_material_fixed = true ;
        }

        public void Dispose() 
        {
            if ( combiner_object != null) 
            {
                clear() ;
                if ( combiner_renderer != null ) 
                {
                    if ( m_is_material_fixed ) 
                    {
                        // A fixed material is destroyed, while a material taken from added objects
                        // is shared, so it is only detached.
                        UnityEngine.Object.DestroyImmediate( combiner_renderer.material ) ;
                    }
                    else 
                    {
                        combiner_renderer.material = null ;
                    }
                }
            
                UnityEngine.Object.DestroyImmediate( combiner_filter.mesh ) ; 

                UnityEngine.Object.DestroyImmediate( combiner_object );
                combiner_filter = null;
                combiner_renderer = null; 
                combiner_object = null;
            }
        }

        /// <summary>
        /// Empties the buffer and then rebuilds, which leaves the combined mesh empty.
        /// </summary>
        public void clear() 
        {
            clearCombineArray() ;
            combineMeshes();
        }
        public void clearCombineArray() 
        {
            for ( int i = 0 ; i < nb_data ; i ++) 
            {
                data_buff[ i ].mesh = null ;
            }
            nb_data = 0;
        }

        /// <summary>
        /// Returns false once the buffer holds combine_max entries; the mesh is referenced, not
        /// copied, until the next rebuild.
        /// </summary>
        public bool addMesh( Mesh in_mesh , Matrix4x4 in_transform) 
        {
            if ( nb_data >= combine_max) 
            {
                return false;
            }
            data_buff[ nb_data ].mesh = in_mesh ;
            data_buff[ nb_data ].transform = in_transform ;


            nb_data ++;

            return true;
        }
        public  MeshRenderer getMeshRenderer() 
        {
            return combiner_renderer;
        }

        /// <summary>
        /// Fails when the buffer is full or the object lacks a MeshFilter or MeshRenderer. On
        /// success the source object is deactivated so only the combined copy is drawn, and unless
        /// the material is fixed the last object added decides the material.
        /// </summary>
        public bool addGameObjectMesh( GameObject in_obj ) 
        {
            if ( nb_data >= combine_max) 
            {
                return false;
            }

            MeshFilter mf = in_obj.GetComponent<MeshFilter>();
            if ( mf == null) 
            {
                return false;
            }
            MeshRenderer mr = in_obj.GetComponent<MeshRenderer>();
            if ( mr == null) 
            {
                return false;
            }
            
            data_buff[ nb_data ].mesh = mf.sharedMesh ;
            data_buff[ nb_data ].transform = mf.transform.localToWorldMatrix;
            //アトラスのテキスチャなので、固定する必要が在る。
            if ( m_is_material_fixed == false ) 
            {
                combiner_renderer.material = mr.sharedMaterial;
            }

            nb_data ++;
            
            in_obj.SetActive( false );
            return true;
        }

        //変形行列は変形していると情報が在るが、正規化されていない状態で使用してしまう。
        //よって、bone や、 blend shape は動かないので、通常メッシュでやる。
        public void combineMeshes()
        {
            // CombineMeshes takes the whole array, so only the nb_data filled entries are copied
            // into an array of exactly that size; with none the mesh ends up empty.
            CombineInstance[] object_combine = new CombineInstance[nb_data];

            for( int i = 0; i < nb_data ; i ++) 
            {
                object_combine[i].mesh = data_buff[ i ].mesh;
                object_combine[i].transform = data_buff[ i ].transform;
            }

            combiner_filter.mesh.Clear();
            combiner_filter.mesh.CombineMeshes( object_combine );
        }
        //Objの中から MeshFilter MeshRenderer を捜して combine する。
        public void combineGameObjectMeshes( GameObject[] objlist ) 
        {
            // Objects that cannot be added, including any beyond combine_max, are skipped without
            // notice.
            clearCombineArray() ;

            foreach( GameObject elem in objlist) 
            {
                addGameObjectMesh( elem );
            }

            combineMeshes();
        }
        public GameObject getGameObject() { return combiner_object; }


        private GameObject combiner_object;
        private MeshRenderer combiner_renderer;
        private MeshFilter combiner_filter;

        private int combine_max ;
        private CombineInstance[] data_buff;
        private int nb_data ;

        private bool m_is_material_fixed ;
    }
}
