using UnityEngine;

/// <summary>
/// Particle SystemとComponentをアタッチした時に
/// 必ずコンポーネントの依存関係がGameObjectに設定される
/// </summary>
[RequireComponent(typeof(ParticleSystem))]
public class ShurikenAddVelocity : MonoBehaviour {
 
    /// <summary>
    /// ParticleSystemプロパティ
    /// </summary>
    public ParticleSystem ps;

    /// <summary>
    /// 現在の速度に毎フレーム乗算する係数（百分率）
    /// </summary>
    public int speed;
 
    /// <summary>
    /// 最大Particle数分を動的に確保するParticle配列
    /// </summary>
    public ParticleSystem.Particle[] particles;  
 
    /// <summary>
    /// speed係数を乗算して求める、OnUpdate毎に実行される速度ベクトル
    /// </summary>
    private Vector3 v;

    /// <summary>
    /// Start処理
    /// </summary>
    void Start () {
        // Every frame scales each live particle's velocity by speed percent, e.g. 95 keeps 95% per
        // frame and 100 leaves it unchanged.
        ps = this.gameObject.GetComponent<ParticleSystem>();
        Debug.Log(ps.name);     

        // Buffer sized to the system's maximum so GetParticles can hold every live particle.
        particles = new ParticleSystem.Particle[ps.maxParticles];
 
        if(ps == null) {
            Debug.Log("not have Particle");
            return;
        }
        Debug.Log(ps.name);
    }
 
    /// <summary>
    /// Update is called once per frame
    /// </summary>
    void Update () {
        
        //Particleを配列として全て取得
        ps.GetParticles(particles);
 
        // Only the first particleCount entries are live; the rest of the buffer is left untouched.
        for(long i = 0; i < ps.particleCount; i++)
        {
            //現在の速度(動いている量)を取得
            v = particles[i].velocity;

            //speed/100fの値で現在の速度を修正
            v = (speed / 100.0f) * v; 
            
            //求めた速度をparticles配列i番目に返す
            particles[i].velocity = v; 
        }

        //各ParticlesをParticleSystemに返す
        ps.SetParticles(particles, ps.particleCount);

    }

}
